// Engine stand-in: members the INF scripts call that the core lacks. OnCollisionEnter is reported
// once a frame, in its simplest form: two solid colliders whose world boxes start to overlap, at least one moved
// by a non-kinematic rigidbody; there is no collision response.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial struct Vector2
	{
		public void Normalize() { this = normalized; }
	}

	public partial class Renderer
	{
		Material[] instanceMaterials;
		public Material[] sharedMaterials;
		/// <summary>Reading materials makes this renderer's own copies, as the engine does; the first is material.</summary>
		public Material[] materials
		{
			get
			{
				if (instanceMaterials == null)
				{
					Material[] source = sharedMaterials != null && sharedMaterials.Length > 0 ? sharedMaterials : new[] { sharedMaterial };
					instanceMaterials = new Material[source.Length];
					for (int i = 0; i < source.Length; i++) instanceMaterials[i] = i == 0 ? material : new Material(source[i]);
				}
				return instanceMaterials;
			}
			set { instanceMaterials = value; if (value != null && value.Length > 0) material = value[0]; }
		}
	}

	public partial class Material
	{
		public void SetVector(string property, Vector4 v) { properties[property] = v; }
		public Vector4 GetVector(string property) { object o; return properties.TryGetValue(property, out o) && o is Vector4 ? (Vector4)o : new Vector4(0f, 0f, 0f, 0f); }
	}

	public partial class Rigidbody
	{
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
	}

	public partial class Animation
	{
		public AnimationState CrossFadeQueued(string stateName) { return PlayQueued(stateName); }
	}

	public partial class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
	}

	static class CollisionReport
	{
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		const float contactMargin = 0.3f;

#pragma warning disable CA2255 // the stand-in hooks itself into the frame loop when it loads
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Hook() { Engine.onFrameEnd += Step; }

		static bool Dynamic(Collider c) { Rigidbody r = c.attachedRigidbody; return r != null && !r.isKinematic; }

		static void Step()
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
				if (touching.Contains(p)) continue;
				Tell(p.Key, p.Value);
				Tell(p.Value, p.Key);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>The collider's body object hears it (or the collider's own object when it has no body).</summary>
		static void Tell(Collider c, Collider other)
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
