// Engine stand-in: legacy animation. Clips are blank placeholders with a name and a length, or carry
// position curves where a scene's layout rests on them; the states' times advance with the frames by
// their wrap mode, so the scripts' timing works, and a playing clip poses what its curves animate.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public partial class AnimationClip : Object
	{
		public float length { get; private set; }
		public WrapMode wrapMode;
		readonly List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();
		/// <summary>A blank clip with a name and a length, as the example's scenes make them.</summary>
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		/// <summary>A curve on a Transform's "localPosition.x", ".y" or ".z", on the object at the path ("" for itself).</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			// The type argument is ignored, and sampling only sets a Transform's local position by
			// the property name's last letter, whereas Unity's SetCurve animates any named
			// property of the given type.
			curves.Add(new KeyValuePair<string, AnimationCurve>(relativePath + "/" + propertyName, curve));
		}
		/// <summary>Sets what the curves animate to their values at that time; a blank clip sets nothing.</summary>
		internal void SampleOn(GameObject go, float time)
		{
			foreach (KeyValuePair<string, AnimationCurve> c in curves)
			{
				int slash = c.Key.LastIndexOf('/');
				Transform t = slash == 0 ? go.transform : go.transform.Find(c.Key.Substring(0, slash));
				Vector3 p = t.localPosition;
				p["xyz".IndexOf(c.Key[c.Key.Length - 1])] = c.Value.Evaluate(time);
				t.localPosition = p;
			}
		}
	}

	public partial class AnimationState
	{
		internal Animation owner;
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled;
		public float time, speed = 1f, weight;
		public int layer;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> playing = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queue = new List<AnimationState>();
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> States()
		{
			if (states.Count == 0)
			{
				List<AnimationClip> all = new List<AnimationClip>(clips);
				if (clip != null && !all.Contains(clip)) all.Insert(0, clip);
				foreach (AnimationClip c in all) if (c != null) AddClip(c, c.name);
			}
			return states;
		}
		public void AddClip(AnimationClip c, string clipName)
		{
			states.Add(new AnimationState { owner = this, clip = c, name = clipName, wrapMode = c.wrapMode == WrapMode.Default ? wrapMode : c.wrapMode });
		}
		public AnimationState this[string stateName] { get { return States().Find(s => s.name == stateName); } }
		public AnimationClip GetClip(string clipName) { AnimationState s = this[clipName]; return s == null ? null : s.clip; }
		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }
		public bool isPlaying { get { return States().Exists(s => s.enabled); } }
		public bool IsPlaying(string stateName) { AnimationState s = this[stateName]; return s != null && s.enabled; }

		internal override void EngineEnable() { if (playAutomatically && clip != null) Play(); }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string stateName) { return Play(stateName, PlayMode.StopSameLayer); }
		public bool Play(string stateName, PlayMode mode)
		{
			AnimationState s = this[stateName];
			if (s == null) { Debug.LogWarning("The animation state " + stateName + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			if (!playing.Contains(this)) playing.Add(this);
			return true;
		}
		public void CrossFade(string stateName) { Play(stateName); }
		/// <summary>
		/// Both CrossFade forms play at once and ignore fadeLength, while Unity fades over that
		/// time, 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string stateName, float fadeLength) { Play(stateName); }
		public void Blend(string stateName, float targetWeight, float fadeLength)
		{
			AnimationState s = this[stateName];
			if (s == null) return;
			// The weight is set at once and fadeLength is ignored, while Unity moves the weight
			// there over fadeLength.
			s.enabled = true; s.weight = targetWeight;
			if (!playing.Contains(this)) playing.Add(this);
		}
		public AnimationState PlayQueued(string stateName) { return PlayQueued(stateName, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string stateName, QueueMode mode)
		{
			AnimationState s = this[stateName];
			if (s == null) return null;
			if (mode == QueueMode.PlayNow || !isPlaying) { Play(stateName); return s; }
			queue.Add(s);
			return s;
		}
		/// <summary>
		/// CrossFadeQueued ignores fadeLength, unlike Unity's, which fades in the queued state.
		/// </summary>
		public AnimationState CrossFadeQueued(string stateName, float fadeLength) { return PlayQueued(stateName); }
		public void Stop() { foreach (AnimationState s in States()) { s.enabled = false; s.time = 0f; } queue.Clear(); }
		public void Stop(string stateName) { AnimationState s = this[stateName]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind(string stateName) { AnimationState s = this[stateName]; if (s != null) s.time = 0f; }

		/// <summary>Moves every playing state on by the frame's time, after Update as the engine does.</summary>
		internal static void AdvanceAll()
		{
			foreach (Animation a in playing.ToArray())
			{
				if (!a.alive) { playing.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				bool ended = false;
				foreach (AnimationState s in a.states)
				{
					if (!s.enabled) continue;
					s.time += Time.deltaTime * s.speed;
					float len = s.length;
					// PingPong is sampled like Once here, holding the last pose past the length,
					// whereas Unity plays it back and forth.
					s.clip.SampleOn(a.gameObject, s.wrapMode == WrapMode.Loop ? Mathf.Repeat(s.time, len) : Mathf.Min(s.time, len));
					switch (s.wrapMode)
					{
						case WrapMode.Loop:
						case WrapMode.PingPong:
							break;
						case WrapMode.ClampForever:
							if (s.time > len) s.time = len;
							break;
						default:
							if (s.time >= len || s.time < 0f) { s.enabled = false; s.time = 0f; ended = true; }
							break;
					}
				}
				if (ended && a.queue.Count > 0 && !a.isPlaying)
				{
					AnimationState next = a.queue[0];
					a.queue.RemoveAt(0);
					a.Play(next.name);
				}
				if (!a.isPlaying) playing.Remove(a);
			}
		}
		public AnimationState CrossFadeQueued(string stateName) { return PlayQueued(stateName); }
	}

	public partial class Animator : Behaviour
	{
	}

	public partial struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	/// <summary>Keys evaluated by Hermite interpolation with their tangents, clamped outside the keys.</summary>
	[System.Serializable]
	public partial class AnimationCurve
	{
		/// <summary>
		/// A public array here, so editing curve.keys[i] changes the curve, unlike Unity, whose
		/// keys property returns a copy.
		/// </summary>
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float s = t1 == t0 ? 0f : (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0f, s), new Keyframe(t1, v1, s, 0f));
		}
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 1;
			while (keys[i].time < t) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time, u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
			return (2f * u3 - 3f * u2 + 1f) * a.value + (u3 - 2f * u2 + u) * dt * a.outTangent
				+ (-2f * u3 + 3f * u2) * b.value + (u3 - u2) * dt * b.inTangent;
		}
		/// <summary>Replaces the key at index and keeps the keys in time order; returns the key's new index.</summary>
		public int MoveKey(int index, Keyframe key)
		{
			keys[index] = key;
			Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
			return Array.IndexOf(keys, key);
		}
	}
}
