// Stand-in for the Unity engine's player loop and its services (Time, Input, Debug, WaitForSeconds,
// WWW, Application). The host builds a scene in code and plays it with Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>What the host calls: Run plays frames of 0.02 s, Reset empties the scene.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static int frame;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		public static void Reset()
		{
			scene.Clear();
			doomed.Clear();
			routines.Clear();
			Physics.touching.Clear();
			Input.Reset();
			frame = 0;
			Time.time = 0;
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
				Frame();
		}

		static void Frame()
		{
			Time.time = ++frame * Time.deltaTime;
			foreach (var behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				if (Send(behaviour, "Start") is IEnumerator routine)
					StartCoroutine(behaviour, routine);
			}
			Broadcast("FixedUpdate");
			Physics.Step();
			Broadcast("Update");
			foreach (var routine in routines.ToList())
				if (routine.body != null && routine.frame < frame && Time.time >= routine.until - 0.0001f && routine.owner.gameObject.activeInHierarchy)
					Step(routine);
			Broadcast("LateUpdate");
			foreach (var gameObject in doomed.ToList())
				Kill(gameObject);
			doomed.Clear();
			scene.RemoveAll(g => g.destroyed);
			routines.RemoveAll(r => r.body == null || !r.owner);
		}

		static void Kill(GameObject gameObject)
		{
			gameObject.destroyed = true;
			foreach (var child in gameObject.transform.children.ToList())
				Kill(child.gameObject);
		}

		internal static IEnumerable<GameObject> Active() => scene.Where(g => !g.destroyed && g.activeInHierarchy);
		internal static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		static void Broadcast(string message) => Behaviours().Where(b => b.started).ToList().ForEach(b => Send(b, message));

		/// <summary>Calls the named method, public or not, if the behaviour's class has it.</summary>
		internal static object Send(MonoBehaviour behaviour, string message, object argument = null)
		{
			var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Throw(e.InnerException);
				throw;
			}
		}

		internal static void SendAll(GameObject gameObject, string message, object argument)
		{
			foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message, argument);
		}

		/// <summary>Runs the routine to its first yield now; the rest resumes in later frames.</summary>
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Step(routine);
		}

		static void Step(Routine routine)
		{
			if (!routine.body.MoveNext())
			{
				routine.body = null;
				return;
			}
			routine.frame = frame;
			routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}
	}

	public static class Time
	{
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	/// <summary>Axis and button values are what the host last set.</summary>
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);
		public static bool GetButton(string name) => buttons.GetValueOrDefault(name);
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetButton(string name, bool value) => buttons[name] = value;

		internal static void Reset()
		{
			axes.Clear();
			buttons.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
		/// <summary>Nothing renders here, so nothing is drawn.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Reads a file:// URL from disk; a file that can't be read leaves text empty and sets error.</summary>
	public class WWW
	{
		public readonly string text = "", error;
		public WWW(string url)
		{
			try { text = File.ReadAllText(new Uri(url).LocalPath); }
			catch (IOException e) { error = e.Message; }
		}
	}

	public static class Application
	{
		/// <summary>The program's own folder.</summary>
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
	}
}
