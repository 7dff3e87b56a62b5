/*
 * Adds a half-second ease-in-out TweenPosition to objectToTween, starting at y = initialYPosition,
 * and reverses its direction on each click.
 */
using UnityEngine;

public class OptionsToggle : MonoBehaviour
{
	public GameObject objectToTween;
	public float initialYPosition = -300f;
	TweenPosition tweenPosition;
	// Use this for initialization
	void Start ()
	{
		tweenPosition = objectToTween.AddComponent<TweenPosition>();
		tweenPosition.from = new Vector3(0, initialYPosition, 0f);
		tweenPosition.Reset();
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.duration = 0.5f;
		// Sampling at 0 puts the object at the start position, and disabling the tween keeps it
		// there until the first click.
		tweenPosition.Sample(0f, false);
		tweenPosition.enabled = false;
	}
	
	void OnEnable ()
	{
		// OnEnable runs before Start on first activation, when the tween does not exist yet.
		if(tweenPosition == null)
		{
			return;
		}
		tweenPosition.Reset();
		tweenPosition.Sample(0f, false);
	}
	
	void OnClick ()
	{
		tweenPosition.Toggle();
	}
}
