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
		/// <summary>Moves axis by axis, as the integration step does; a solid box in the way stops the
		/// body's colliders at its face and ends the body's speed along that axis.</summary>
		internal void MoveAndCollide(Vector3 motion)
		{
			List<Collider> own = new List<Collider>();
			foreach (Collider c in GetComponentsInChildren<Collider>()) if (!c.isTrigger && c.Live && c.attachedRigidbody == this) own.Add(c);
			for (int axis = 0; axis < 3; axis++)
			{
				if (motion[axis] == 0f) continue;
				Vector3 step = Vector3.zero;
				step[axis] = motion[axis];
				transform.position += step;
				if (own.Count == 0) continue;
				foreach (Collider solid in Physics.Solids())
				{
					if (solid.attachedRigidbody == this) continue;
					Bounds other = solid.bounds;
					foreach (Collider me in own)
					{
						Bounds mine = me.bounds;
						if (!Overlaps(mine, other)) continue;
						Vector3 p = transform.position;
						p[axis] += motion[axis] > 0f ? other.min[axis] - mine.max[axis] : other.max[axis] - mine.min[axis];
						transform.position = p;
						Vector3 v = velocity;
						v[axis] = 0f;
						velocity = v;
					}
				}
			}
		}

		/// <summary>Overlapping by more than a hair on every axis: resting on a face is not overlapping.</summary>
		static bool Overlaps(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++) if (a.min[i] >= b.max[i] - 1e-4f || a.max[i] <= b.min[i] + 1e-4f) return false;
			return true;
		}
	}
}
