// Stand-in for the GoKit tween library: tweens of a transform's scale, run by a hidden host object each frame.
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	/// <summary>Out to the end value and back with a dying wobble: it finishes where it started.</summary>
	Punch,
}

/// <summary>What a tween changes and how: the properties, and the ease.</summary>
public class GoTweenConfig
{
	internal readonly List<KeyValuePair<Vector3, bool>> scales = new List<KeyValuePair<Vector3, bool>>();
	public GoEaseType easeType = GoEaseType.Linear;

	/// <summary>Tweens the local scale to endValue on each axis, or by it when isRelative.</summary>
	public GoTweenConfig scale(float endValue, bool isRelative)
	{
		scales.Add(new KeyValuePair<Vector3, bool>(new Vector3(endValue, endValue, endValue), isRelative));
		return this;
	}

	public void clearProperties()
	{
		scales.Clear();
	}
}

/// <summary>One running tween: the scale of a transform moving from its start by the eased share of the change.</summary>
public class GoTween
{
	readonly Transform target;
	readonly float duration;
	readonly GoEaseType easeType;
	readonly Vector3 startScale;
	readonly Vector3 change;
	float elapsed;

	internal GoTween(Transform target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		easeType = config.easeType;
		startScale = target.localScale;
		change = Vector3.zero;
		foreach (KeyValuePair<Vector3, bool> s in config.scales)
			change = s.Value ? change + s.Key : s.Key - startScale;
	}

	/// <summary>Moves on by deltaTime; false once finished or once its target is gone.</summary>
	internal bool Update(float deltaTime)
	{
		if (target == null) return false;
		elapsed = Mathf.Min(elapsed + deltaTime, duration);
		float t = duration > 0f ? elapsed / duration : 1f;
		target.localScale = startScale + change * Ease(t);
		return elapsed < duration;
	}

	float Ease(float t)
	{
		if (easeType == GoEaseType.Punch)
		{
			if (t <= 0f || t >= 1f) return 0f;
			// An out-and-back swing that halves in size every tenth of the tween.
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / 0.3f);
		}
		return t;
	}
}

/// <summary>Starts tweens and runs them on the game's time, on an object that stays across level loads.</summary>
public class Go : MonoBehaviour
{
	static Go instance;
	readonly List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(Transform target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		Host().tweens.Add(tween);
		return tween;
	}

	static Go Host()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("GoKit");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Go>();
		}
		return instance;
	}

	void Update()
	{
		// In start order, so of two tweens on one transform the newer one has the last word.
		for (int i = 0; i < tweens.Count; i++)
			if (!tweens[i].Update(Time.deltaTime)) tweens.RemoveAt(i--);
	}
}
