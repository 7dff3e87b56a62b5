// Engine stand-in: physics in its simplest form. Every collider is its world bounds (boxes, spheres
// and capsules taken as boxes); triggers report overlaps with bodies; rigidbodies integrate velocity,
// gravity and forces and stop at solid faces; solid boxes that start to touch report a collision; the
// character controller stops against solid colliders; casts test the bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }
	[System.Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public partial struct LayerMask
	{
		/// <summary>The project's layer names by index: the engine's own and those in its settings.</summary>
		public static readonly string[] layerNames = new string[32];
		static LayerMask() { layerNames[0] = "Default"; layerNames[1] = "TransparentFX"; layerNames[2] = "Ignore Raycast"; layerNames[4] = "Water"; }
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string name) { return System.Array.IndexOf(layerNames, name); }
	}

	public partial class Collider : Component
	{
		bool enabledSelf = true;
		public bool isTrigger;
		public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		protected virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		/// <summary>The world box around the local shape.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Vector3 c = transform.TransformPoint(local.center);
				Vector3 e = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f);
					e = Vector3.Max(e, Abs(transform.TransformPoint(local.center + Vector3.Scale(corner, local.extents)) - c));
				}
				return new Bounds(c, e * 2f);
			}
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		internal bool Live { get { return alive && enabledSelf && gameObject.activeInHierarchy; } }
		/// <summary>A body moves it: a rigidbody or a character controller on it or a parent.</summary>
		internal bool Moving
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null || t.GetComponent<CharacterController>() != null) return true; return false; }
		}
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		protected override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		protected override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
	}
	public partial class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		protected override Bounds LocalBounds
		{
			get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Mathf.Max(height, radius * 2f); return new Bounds(center, s); }
		}
	}
	public partial class MeshCollider : Collider { }

	public partial class Rigidbody : Component
	{
		Vector3 force;
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1f, drag;
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				default: velocity += f; break;
			}
		}
		public void MovePosition(Vector3 p) { transform.position = p; }
		internal void Integrate(float dt)
		{
			if (isKinematic) { force = Vector3.zero; return; }
			if (useGravity) velocity += Physics.gravity * dt;
			velocity += force * dt;
			force = Vector3.zero;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			MoveAndCollide(velocity * dt);
		}
		/// <summary>Moves axis by axis, as the integration step does. A step that runs the body's colliders
		/// into a solid box stops them at its face; a step that takes them deeper into a box they were
		/// already in (after a turn or a jump of the transform) is undone. Either ends the body's speed
		/// along that axis.</summary>
		internal void MoveAndCollide(Vector3 motion)
		{
			List<Collider> own = new List<Collider>();
			foreach (Collider c in GetComponentsInChildren<Collider>()) if (!c.isTrigger && c.Live && c.attachedRigidbody == this) own.Add(c);
			// The solid boxes stay where they are while this body moves, so each is worked out once.
			List<Bounds> solids = own.Count == 0 ? new List<Bounds>() : Physics.Solids().FindAll(c => c.attachedRigidbody != this).ConvertAll(c => c.bounds);
			for (int axis = 0; axis < 3; axis++)
			{
				if (motion[axis] == 0f) continue;
				List<Bounds> before = own.ConvertAll(c => c.bounds);
				Vector3 step = Vector3.zero;
				step[axis] = motion[axis];
				transform.position += step;
				foreach (Bounds other in solids)
				{
					for (int i = 0; i < own.Count; i++)
					{
						Bounds mine = own[i].bounds;
						float was = Penetration(before[i], other), now = Penetration(mine, other);
						if (now <= 1e-4f || now <= was + 1e-6f) continue;
						Vector3 p = transform.position;
						if (was <= 1e-4f) p[axis] += motion[axis] > 0f ? other.min[axis] - mine.max[axis] : other.max[axis] - mine.min[axis];
						else p[axis] -= motion[axis];
						transform.position = p;
						Vector3 v = velocity;
						v[axis] = 0f;
						velocity = v;
					}
				}
			}
		}

		/// <summary>How deep the boxes are in each other: the least overlap over the axes (0 or less when apart).</summary>
		static float Penetration(Bounds a, Bounds b)
		{
			float least = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) least = Mathf.Min(least, Mathf.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]));
			return least;
		}

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		/// <summary>Bodies never sleep in the stand-in, so there is nothing to wake.</summary>
		public void WakeUp() { }
	}

	public partial class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get; private set; }
		protected override Bounds LocalBounds
		{
			get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		}
		/// <summary>Moves axis by axis, stopping at the first solid box in the way, and reports what it hit.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			Vector3 start = transform.position;
			List<Collider> hits = new List<Collider>();
			for (int axis = 0; axis < 3; axis++)
			{
				if (motion[axis] == 0f) continue;
				Vector3 step = Vector3.zero;
				step[axis] = motion[axis];
				transform.position += step;
				Bounds me = bounds;
				foreach (Collider c in Physics.Solids())
				{
					if (c.transform.IsChildOf(transform) || !Penetrates(c.bounds, me)) continue;
					Bounds other = c.bounds;
					Vector3 p = transform.position;
					p[axis] += motion[axis] > 0f ? other.min[axis] - me.max[axis] : other.max[axis] - me.min[axis];
					transform.position = p;
					me = bounds;
					flags |= axis != 1 ? CollisionFlags.Sides : motion[axis] < 0f ? CollisionFlags.Below : CollisionFlags.Above;
					if (!hits.Contains(c)) hits.Add(c);
				}
			}
			collisionFlags = flags;
			velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			foreach (Collider c in hits)
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { controller = this, collider = c, moveDirection = motion.normalized, point = c.bounds.center }, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
		/// <summary>Boxes that only touch do not stop a move: a controller resting on the ground can drive along it.</summary>
		static bool Penetrates(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++) if (a.min[i] >= b.max[i] - 1e-4f || a.max[i] <= b.min[i] + 1e-4f) return false;
			return true;
		}
	}

	public partial class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		/// <summary>The face of the hit box that the controller touches, taken from the two boxes.</summary>
		public Vector3 normal
		{
			get
			{
				Bounds me = controller.bounds, other = collider.bounds;
				Vector3 rel = me.center - other.center, n = Vector3.zero;
				int axis = 0; float most = -1f;
				for (int i = 0; i < 3; i++)
				{
					float f = Mathf.Abs(rel[i]) / Mathf.Max(other.extents[i] + me.extents[i], 1e-6f);
					if (f > most) { most = f; axis = i; }
				}
				n[axis] = Mathf.Sign(rel[axis]);
				return n;
			}
		}
	}

	public partial class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public partial struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static List<Collider> All() { List<Collider> l = new List<Collider>(); foreach (Object o in Engine.FindAll(typeof(Collider), false)) if (((Collider)o).Live) l.Add((Collider)o); return l; }
		internal static List<Collider> Solids() { return All().FindAll(c => !c.isTrigger); }

		/// <summary>One fixed step: bodies move, then triggers report what entered, stayed and left.</summary>
		internal static void Reset() { touching.Clear(); contacts.Clear(); }

		internal static void Step()
		{
			foreach (Object o in Engine.FindAll(typeof(Rigidbody), false)) ((Rigidbody)o).Integrate(Time.fixedDeltaTime);
			List<Collider> all = All();
			// Each collider's box and whether a body moves it, worked out once for the step.
			Bounds[] bounds = all.ConvertAll(c => c.bounds).ToArray();
			bool[] moving = all.ConvertAll(c => c.Moving).ToArray();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				Collider trigger = all[i];
				if (!trigger.isTrigger) continue;
				for (int j = 0; j < all.Count; j++)
				{
					Collider other = all[j];
					if (!(moving[i] || moving[j]) || other == trigger || other.gameObject == trigger.gameObject) continue;
					if (other.isTrigger && now.Contains(new KeyValuePair<Collider, Collider>(other, trigger))) continue;
					if (bounds[i].Intersects(bounds[j])) now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
				}
			}
			foreach (KeyValuePair<Collider, Collider> p in now) Report(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> p in touching)
				if (!now.Contains(p) && p.Key.Live && p.Value.Live) Report(p, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}
		static void Report(KeyValuePair<Collider, Collider> pair, string message)
		{
			if (!pair.Key.alive || !pair.Value.alive) return;
			Tell(pair.Key, pair.Value, message);
			Tell(pair.Value, pair.Key, message);
		}
		/// <summary>The collider's object hears it, and so does its body's object when that is a parent.</summary>
		static void Tell(Collider c, Collider other, string message)
		{
			c.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		static bool Cast(Ray ray, Vector3 grow, out RaycastHit hit, float distance, int mask)
		{
			hit = new RaycastHit();
			float best = distance;
			bool found = false;
			foreach (Collider c in All())
			{
				if ((mask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				b.extents += grow;
				float d;
				// A cast that starts inside a collider does not see it, as the engine's do not.
				if (!b.IntersectRay(ray, out d) || d < 0f || d > best) continue;
				best = d; found = true;
				Vector3 p = ray.GetPoint(d), n = Vector3.zero, rel = p - b.center;
				int axis = 0; float most = -1f;
				for (int i = 0; i < 3; i++) { float f = Mathf.Abs(rel[i]) / Mathf.Max(b.extents[i], 1e-6f); if (f > most) { most = f; axis = i; } }
				n[axis] = Mathf.Sign(rel[axis]);
				hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int mask) { RaycastHit h; return Cast(new Ray(origin, direction), Vector3.zero, out h, distance, mask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int mask) { return Cast(new Ray(origin, direction), Vector3.zero, out hit, distance, mask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int mask) { return Cast(ray, Vector3.zero, out hit, distance, mask); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int mask)
		{
			return Cast(new Ray(origin, direction), Vector3.one * radius, out hit, distance, mask);
		}
		/// <summary>The capsule is taken as the box around its two spheres, cast from its middle.</summary>
		public static bool CapsuleCast(Vector3 p1, Vector3 p2, float radius, Vector3 direction, out RaycastHit hit, float distance, int mask)
		{
			Vector3 half = p2 - p1;
			half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z)) * 0.5f;
			return Cast(new Ray((p1 + p2) * 0.5f, direction), half + Vector3.one * radius, out hit, distance, mask);
		}

		static readonly HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
		const float contactMargin = 0.3f;

		static bool Dynamic(Collider c) { Rigidbody r = c.attachedRigidbody; return r != null && !r.isKinematic; }

		/// <summary>Once a frame: OnCollisionEnter, in its simplest form, for two solid colliders whose boxes start to
		/// touch, at least one moved by a non-kinematic rigidbody; there is no collision response.</summary>
		internal static void ReportCollisions()
		{
			List<Collider> solids = Physics.Solids();
			List<Bounds> boxes = solids.ConvertAll(c => c.bounds);
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < solids.Count; i++)
			{
				Collider a = solids[i];
				if (!Dynamic(a)) continue;
				// A body stopped at a face only touches it, and the other may have moved on since: a margin
				// counts that as contact.
				Bounds near = boxes[i];
				near.size += Vector3.one * contactMargin;
				for (int j = 0; j < solids.Count; j++)
				{
					Collider b = solids[j];
					if (j == i || (Dynamic(b) && j < i)) continue;
					if (a.attachedRigidbody == b.attachedRigidbody) continue;
					if (near.Intersects(boxes[j])) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			}
			foreach (KeyValuePair<Collider, Collider> p in now)
			{
				if (contacts.Contains(p)) continue;
				TellCollision(p.Key, p.Value);
				TellCollision(p.Value, p.Key);
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}

		/// <summary>The collider's body object hears it (or the collider's own object when it has no body).</summary>
		static void TellCollision(Collider c, Collider other)
		{
			if (!c.alive || !other.alive) return;
			Rigidbody body = c.attachedRigidbody;
			GameObject go = body != null ? body.gameObject : c.gameObject;
			Rigidbody otherBody = other.attachedRigidbody;
			Vector3 v = (otherBody != null ? otherBody.velocity : Vector3.zero) - (body != null ? body.velocity : Vector3.zero);
			go.SendMessage("OnCollisionEnter", new Collision { collider = other, relativeVelocity = v }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
