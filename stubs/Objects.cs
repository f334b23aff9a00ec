// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a real parent-child hierarchy, Instantiate's cloning and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal readonly int id = ++count;
		static int count;

		internal virtual bool alive => !destroyed;

		/// <summary>True until destroyed, as Unity objects test in an if.</summary>
		public static implicit operator bool(Object o) => (object)o != null && o.alive;

		/// <summary>Clones a GameObject, or a component's GameObject, with its children; the clone is active.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copy = Clone(source, null, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					var value = field.GetValue(pair.Key);
					if (value is Material material)
						value = new Material { name = material.name, color = material.color };
					else if (value is Object o && map.ContainsKey(o))
						value = map[o];
					field.SetValue(pair.Value, value);
				}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// The clone is always made active here. In Unity, an inactive original gives an
			// inactive clone.
			copy.SetActive(true);
			return original is GameObject ? copy : map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic, activeSelf = source.activeSelf };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var component in source.components)
				map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
			foreach (var child in source.transform.children)
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>The active scene's GameObjects, or its components of type T.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

		/// <summary>Removes a GameObject, children included, at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public bool active { get => activeSelf; set => SetActive(value); }
		/// <summary>
		/// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
		/// behaviours, which this stub never does.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Unity calls Awake and OnEnable at once on a behaviour added to an active object. This
		/// stub only attaches it, and Engine calls Start in a later frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Only the whole name is matched. Unity's Find also accepts a slash-separated path through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal override bool alive => gameObject.alive;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		public int childCount => children.Count;
		Transform parentTransform;

		/// <summary>Setting it keeps the world position and rotation.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParent(Transform value)
		{
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = new Quaternion(System.Numerics.Quaternion.Normalize((parent == null ? value : Quaternion.Inverse(parent.rotation) * value).N));
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		Vector3 lossyScale => parent == null ? localScale : new Vector3(parent.lossyScale.N * localScale.N);
		Vector3 TransformPoint(Vector3 p) => position + rotation * new Vector3(lossyScale.N * p.N);
		Vector3 InverseTransformPoint(Vector3 p) => new Vector3((Quaternion.Inverse(rotation) * (p - position)).N / lossyScale.N);

		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
		/// <summary>Moves along the transform's own axes.</summary>
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
	}
}
