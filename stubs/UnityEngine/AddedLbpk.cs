// Engine stand-in: the members that the LBPK scripts call beyond the core.
using System;

namespace UnityEngine
{
	public static partial class Mathf
	{
		public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref velocity, smoothTime, maxSpeed, Time.deltaTime);
		}
	}

	public partial class AnimationCurve
	{
		/// <summary>Replaces the key at index and keeps the keys in time order; returns the key's new index.</summary>
		public int MoveKey(int index, Keyframe key)
		{
			keys[index] = key;
			Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
			return Array.IndexOf(keys, key);
		}
	}

	public partial class Material
	{
		public Vector2 mainTextureOffset
		{
			get { object v; return properties.TryGetValue("_MainTex_Offset", out v) ? (Vector2)v : Vector2.zero; }
			set { properties["_MainTex_Offset"] = value; }
		}
	}

	public partial class Rigidbody
	{
		/// <summary>Bodies never sleep in the stand-in, so there is nothing to wake.</summary>
		public void WakeUp() { }
	}

	public partial class ControllerColliderHit
	{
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
}
