// Stand-in for the Unity engine's physics (Rigidbody, Collider, SphereCollider, Collision, Physics):
// no gravity; bodies move by their velocity; every collider is a sphere that sends enter and exit
// messages when it starts or stops overlapping another.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		/// <summary>Impulse adds the force to the velocity; Force adds force × deltaTime.</summary>
		public void AddForce(float x, float y, float z, ForceMode mode) => velocity += mode == ForceMode.Impulse ? new Vector3(x, y, z) : new Vector3(x, y, z) * Time.deltaTime;

		/// <summary>A force along the body's own axes.</summary>
		public void AddRelativeForce(Vector3 force)
		{
			var f = transform.rotation * force;
			AddForce(f.x, f.y, f.z, ForceMode.Force);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		internal float worldRadius => (this is SphereCollider s ? s.radius : 0.5f) * Mathf.Max(transform.localScale.x, Mathf.Max(transform.localScale.y, transform.localScale.z));
		internal bool Meets(Vector3 center, float radius) => Vector3.Distance(transform.position, center) < worldRadius + radius;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>The colliders whose sphere meets this one, on the layers in layerMask.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Meets(position, radius)).ToArray();

		static List<Collider> Colliders() => Engine.Active().SelectMany(g => g.components.OfType<Collider>()).ToList();

		internal static void Step()
		{
			foreach (var body in Engine.Active().SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
				body.transform.position += body.velocity * Time.deltaTime;
			touching.RemoveWhere(p => !p.Item1 || !p.Item2);
			var colliders = Colliders().OrderBy(c => c.id).ToList();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (a.Meets(b.transform.position, b.worldRadius))
					{
						if (!touching.Add((a, b)))
							continue;
						if (trigger)
						{
							Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
							Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
						}
						else
						{
							Engine.SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
							Engine.SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
						}
					}
					else if (touching.Remove((a, b)) && trigger)
					{
						Engine.SendAll(a.gameObject, "OnTriggerExit", b);
						Engine.SendAll(b.gameObject, "OnTriggerExit", a);
					}
				}
		}
	}
}
