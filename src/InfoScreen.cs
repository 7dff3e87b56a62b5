/*
 * Shows or hides a screen by playing all its child UITweeners forward or backward. It then waits
 * the longest tween duration through FrameRateIndependentWait. Showing activates the object first.
 * Hiding deactivates it after the wait.
 */
using UnityEngine;
using System.Collections;

public class InfoScreen : MonoBehaviour
{
	private UITweener[] tweeners;
	/// <summary>
	/// The largest duration among the child tweeners, set in Awake. Durations of 0.2 and 0.5 give
	/// 0.5.
	/// </summary>
	private float tweenLength;

	private void Awake()
	{
		tweeners = GetComponentsInChildren<UITweener>(true);

		foreach(UITweener tweener in tweeners)
		{
			if(tweener.duration > tweenLength)
			{
				tweenLength = tweener.duration;
			}
		}
	}

	public Coroutine ShowScreen(MonoBehaviour behaviourToPlayFrom)
	{
		gameObject.SetActive(true);
		// Runs on the caller's behaviour and returns the Coroutine, so the caller can yield until
		// the show finishes.
		return behaviourToPlayFrom.StartCoroutine(ShowScreenRoutine(behaviourToPlayFrom));
	}

	private IEnumerator ShowScreenRoutine(MonoBehaviour behaviourToPlayFrom)
	{
		foreach(UITweener tweener in tweeners)
		{
			tweener.Play(true);
			tweener.Reset();
		}

		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(tweenLength, behaviourToPlayFrom);
	}

	public Coroutine HideScreen(MonoBehaviour behaviourToPlayFrom)
	{
		// Started on this object, so it needs to be active. The routine deactivates it as its last
		// step.
		return StartCoroutine(HideScreenRoutine(behaviourToPlayFrom));
	}

	private IEnumerator HideScreenRoutine(MonoBehaviour behaviourToPlayFrom)
	{
		foreach(UITweener tweener in tweeners)
		{
			tweener.Play(false);
			tweener.Reset();
		}

		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(tweenLength, behaviourToPlayFrom);

		gameObject.SetActive(false);
	}

	public void DeactivateImmediately()
	{
		gameObject.SetActive(false);
	}
}
