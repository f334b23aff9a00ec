// Stand-in for the Unity engine's camera, sound, animation, light and rendering components. Nothing
// renders or sounds here: each keeps the values that it is given, and the camera does the
// orthographic arithmetic.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		Matrix4x4? customProjection;

		/// <summary>A fixed screen of 800 by 600 pixels.</summary>
		public int pixelWidth => 800;
		public int pixelHeight => 600;
		float halfWidth => orthographicSize * pixelWidth / pixelHeight;

		/// <summary>Orthographic from the size, until one is set.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection.HasValue)
					return customProjection.Value;
				var m = new Matrix4x4();
				m[0, 0] = 1 / halfWidth;
				m[1, 1] = 1 / orthographicSize;
				m[2, 2] = -2 / (1000 - 0.3f);
				m[2, 3] = -(1000 + 0.3f) / (1000 - 0.3f);
				m[3, 3] = 1;
				return m;
			}
			set { customProjection = value; }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((p.x / halfWidth + 1) * pixelWidth / 2, (p.y / orthographicSize + 1) * pixelHeight / 2, p.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		public void SetInteger(string name, int value) => integers[name] = value;
		public int GetInteger(string name) => integers.GetValueOrDefault(name);
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
