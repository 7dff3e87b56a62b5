using UnityEngine;
using System.Collections;

/// <summary>
/// One part of a panel: TransitionIn activates it and plays the UITweeners below it forward,
/// TransitionOut plays them backward and deactivates it once they are done. Both return the length
/// of the transition, the longest duration plus delay of its tweens.
/// </summary>
public class PanelTransitionContainer : MonoBehaviour
{
	private UITweener[] tweeners;
	private float transitionLength;

	private void Awake()
	{
		// Includes inactive children, since the container may start inactive.
		tweeners = GetComponentsInChildren<UITweener>(true);

		foreach(UITweener tweener in tweeners)
		{
			if(tweener.duration + tweener.delay > transitionLength)
			{
				transitionLength = tweener.duration + tweener.delay;
			}
		}
	}

	public float TransitionIn()
	{
		// Activated first, so Awake has collected the tweens; a pending deactivation is called off.
		gameObject.SetActive(true);
		StopAllCoroutines();
		foreach(UITweener tweener in tweeners)
		{
			tweener.Play(true);
			// Reset after Play restarts each tween from the start of its chosen direction.
			tweener.Reset();
		}
		return transitionLength;
	}

	public float TransitionOut()
	{
		// An inactive container is already hidden.
		if(!gameObject.activeInHierarchy)
		{
			return 0f;
		}
		foreach(UITweener tweener in tweeners)
		{
			tweener.Play(false);
			tweener.Reset();
		}
		StartCoroutine(DeactivateRoutine());
		return transitionLength;
	}

	/// <summary>
	/// Shows the container at the end of its tweens at once.
	/// </summary>
	public void ShowImmediately()
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		foreach(UITweener tweener in tweeners)
		{
			tweener.Sample(1f, true);
			tweener.enabled = false;
		}
	}

	private IEnumerator DeactivateRoutine()
	{
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(transitionLength, this);
		gameObject.SetActive(false);
	}
}
