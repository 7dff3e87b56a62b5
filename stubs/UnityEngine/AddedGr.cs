// Engine stand-in: the members that the GR scripts call beyond the core.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader
	{
		static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();
		/// <summary>Sets a colour that every shader with that property reads.</summary>
		public static void SetGlobalColor(string property, Color color) { globalColors[property] = color; }
	}

	public partial class Rigidbody
	{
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
	}
}
