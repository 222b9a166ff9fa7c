// Stand-in for Unity's physics: Rigidbody integration (velocity, gravity while awake and not kinematic),
// colliders with world bounds, and a plain overlap test (bounds, or the distance for two spheres) each frame that sends OnTriggerEnter/Stay/Exit or
// OnCollisionEnter/Stay/Exit to the scripts on both objects. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Vector3 m_velocity;
		internal Vector3 m_angularVelocity;
		public bool useGravity = true;
		public bool isKinematic = false;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		[NonSerialized] internal bool m_sleeping;

		/// <summary>Setting a non-zero velocity wakes the body (as PhysX does).</summary>
		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; if (value != Vector3.zero) m_sleeping = false; }
		}
		public Vector3 angularVelocity
		{
			get { return m_angularVelocity; }
			set { m_angularVelocity = value; if (value != Vector3.zero) m_sleeping = false; }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>Stops the body (velocities zeroed) until WakeUp or a new velocity.</summary>
		public void Sleep() { m_sleeping = true; m_velocity = Vector3.zero; m_angularVelocity = Vector3.zero; }
		public void WakeUp() { m_sleeping = false; }
		public bool IsSleeping() { return m_sleeping; }

		internal void Integrate(float dt)
		{
			if (isKinematic || m_sleeping || dt <= 0f) return;
			if (useGravity) m_velocity += Physics.gravity * dt;
			if (drag > 0f) m_velocity *= Mathf.Clamp01(1f - drag * dt);
			Transform t = transform;
			t.position += m_velocity * dt;
			if (m_angularVelocity != Vector3.zero)
			{
				if (angularDrag > 0f) m_angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
				t.rotation = Quaternion.AngleAxis(m_angularVelocity.magnitude * dt * Mathf.Rad2Deg, m_angularVelocity) * t.rotation;
			}
		}
	}

	public class Collider : Component
	{
		internal bool m_enabled = true;
		public bool isTrigger = false;
		[NonSerialized] internal bool m_hasPrev;
		[NonSerialized] internal Bounds m_prevBounds;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>World-space axis-aligned bounds (scale and rotation applied).</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return b;
		}
		internal virtual Bounds WorldBounds() { return BoxBounds(Vector3.zero, Vector3.one); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Bounds WorldBounds() { return BoxBounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	/// <summary>Bounds from the mesh's bounds (a unit cube without a mesh).</summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		internal override Bounds WorldBounds() { return sharedMesh != null ? BoxBounds(sharedMesh.bounds.center, sharedMesh.bounds.size) : BoxBounds(Vector3.zero, Vector3.one); }
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receives: the other object.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		/// <summary>Other body's velocity minus this body's.</summary>
		public Vector3 relativeVelocity { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static Dictionary<(Collider, Collider), bool> s_touching = new Dictionary<(Collider, Collider), bool>();

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			s_touching.Clear();
		}

		static bool Live(Component c) { return !c.m_destroyed && c.m_gameObject.m_inScene && c.m_gameObject.activeInHierarchy; }

		/// <summary>
		/// Moves the bodies (not those made this frame), then tests bounds pairwise. A collider on a rigidbody uses
		/// its swept bounds: the union of where it was at the end of the last step, before this step and after it.
		/// </summary>
		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodiesToMove = new List<Rigidbody>();
			foreach (GameObject g in Engine.SceneObjects())
				foreach (Component c in g.m_components)
				{
					if (c is Rigidbody rb && rb.m_createdFrame < Time.frameCount) bodiesToMove.Add(rb);
					else if (c is Collider col && col.m_enabled) colliders.Add(col);
				}

			int n = colliders.Count;
			Bounds[] swept = new Bounds[n];
			Rigidbody[] bodies = new Rigidbody[n];
			Vector3[] from = new Vector3[n];
			for (int i = 0; i < n; i++)
			{
				swept[i] = colliders[i].WorldBounds();
				if (colliders[i].m_hasPrev) swept[i].Encapsulate(colliders[i].m_prevBounds);
				from[i] = colliders[i].m_hasPrev ? colliders[i].m_prevBounds.center : swept[i].center;
			}
			foreach (Rigidbody rb in bodiesToMove) rb.Integrate(dt);
			for (int i = 0; i < n; i++)
			{
				Collider c = colliders[i];
				bodies[i] = c.attachedRigidbody;
				Bounds now = c.WorldBounds();
				if (bodies[i] != null) swept[i].Encapsulate(now);
				else { swept[i] = now; from[i] = now.center; }
			}

			HashSet<(Collider, Collider)> seen = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
					Collider a = colliders[i], b = colliders[j];
					if (a.m_id > b.m_id) { Collider t = a; a = b; b = t; }
					var key = (a, b);
					bool overlap = (colliders[i] is SphereCollider && colliders[j] is SphereCollider)
						? SpheresMeet(from[i], colliders[i].WorldBounds(), from[j], colliders[j].WorldBounds())
						: swept[i].Intersects(swept[j]);
					if (overlap)
					{
						seen.Add(key);
						bool trigger = a.isTrigger || b.isTrigger;
						if (s_touching.ContainsKey(key)) Notify(a, b, trigger, "Stay");
						else { s_touching[key] = trigger; Notify(a, b, trigger, "Enter"); }
					}
					else if (s_touching.TryGetValue(key, out bool wasTrigger))
					{
						s_touching.Remove(key);
						Notify(a, b, wasTrigger, "Exit");
					}
				}
			// Pairs whose collider went away (destroyed, disabled, inactive) are dropped silently.
			foreach (var key in new List<(Collider, Collider)>(s_touching.Keys))
				if (!seen.Contains(key) && (!Live(key.Item1) || !Live(key.Item2) || !key.Item1.m_enabled || !key.Item2.m_enabled)) s_touching.Remove(key);

			for (int i = 0; i < n; i++)
			{
				colliders[i].m_hasPrev = true;
				colliders[i].m_prevBounds = colliders[i].WorldBounds();
			}
		}

		/// <summary>
		/// Two spheres moving in straight lines over the step (from their start centres to their
		/// bounds now): whether their centres come within the sum of their radii.
		/// </summary>
		static bool SpheresMeet(Vector3 fromA, Bounds nowA, Vector3 fromB, Bounds nowB)
		{
			Vector3 d0 = fromB - fromA;
			Vector3 dv = (nowB.center - nowA.center) - d0;
			float vv = Vector3.Dot(dv, dv);
			float t = vv > 0f ? Mathf.Clamp01(-Vector3.Dot(d0, dv) / vv) : 0f;
			return (d0 + dv * t).magnitude < nowA.extents.x + nowB.extents.x;
		}

		static void Notify(Collider a, Collider b, bool trigger, string phase)
		{
			Deliver(a, b, trigger, phase);
			Deliver(b, a, trigger, phase);
		}

		/// <summary>To the scripts on the collider's object, and on its rigidbody's object if that is another one.</summary>
		static void Deliver(Collider self, Collider other, bool trigger, string phase)
		{
			if (!Live(self) || !Live(other)) return;
			object arg = other;
			if (!trigger)
			{
				Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
				Vector3 vs = rs != null ? rs.m_velocity : Vector3.zero, vo = ro != null ? ro.m_velocity : Vector3.zero;
				arg = new Collision { collider = other, relativeVelocity = vo - vs };
			}
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, self.gameObject))
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
