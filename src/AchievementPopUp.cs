/*
 * Shows achievement pop-ups one at a time, queueing any requested while one is running. Awake
 * sorts the child tweeners into a forward set and a backward set, records how long each set takes,
 * and starts the pop-up hidden. ShowPopUp either queues the request or fills the labels and starts
 * the routine. The routine plays the forward tweeners and particles, waits, plays the audio, plays
 * the backward tweeners, and then shows the next queued entry.
 */
using UnityEngine;
using System.Collections;

/************************************************************************************/

public struct AchievementPopUpInfo
{
	public readonly string title;
	public readonly string message;
	
	public AchievementPopUpInfo (string popUpTitle, string popUpMessage)
	{
		title = popUpTitle;
		message = popUpMessage;
	}
}

/************************************************************************************/

public class AchievementPopUp : MonoBehaviour
{
	public static	AchievementPopUp		instance;
	
	[SerializeField]
	private AudioSource popupAudio;
	[SerializeField]
	private ParticleSystem popupParticle;
	
	public UILabel titleLabel;
	public UILabel messageLabel;
	
	private BetterList<AchievementPopUpInfo> popUpQueue;
	private bool isRunning;
	private bool waitForInput;
	
	public float messageTime = 1f;
	public float queueDelay = 0.5f;
	
	private UITweener[] forwardTweeners;
	private float forwardTransitionTime;
	
	private UITweener[] backwardTweeners;
	private float backwardTransitionTime;
	
	/************************************************************************************/
	[SerializeField]
	float audioDelay = 1f;
	
	void Awake ()
	{
		// Only the first instance sets itself up; any later instance keeps its fields unset.
		if (instance != null)
			return;
		
		instance = this;
		UITweener[] tweeners = GetComponentsInChildren<UITweener>(true);
		
		BetterList<UITweener> forwards = new BetterList<UITweener>();
		BetterList<UITweener> backwards = new BetterList<UITweener>();
		foreach (UITweener t in tweeners)
		{
			// Group 0 goes into both sets. Each set's transition time is the largest duration plus
			// delay, so a tweener with duration 0.3 and delay 0.2 raises it to 0.5.
			if (t.tweenGroup == 0 || t.tweenGroup == 1)
			{
				if (t.duration + t.delay > forwardTransitionTime)
					forwardTransitionTime = t.duration + t.delay;
				
				forwards.Add(t);
			}
			
			if (t.tweenGroup == 0 || t.tweenGroup == 2)
			{
				if (t.duration + t.delay > backwardTransitionTime)
					backwardTransitionTime = t.duration + t.delay;
				
				backwards.Add(t);
			}
		}
		
		// An empty array lets the loops in the routine and in DeactivateImmediately run zero times
		// instead of meeting null.
		if (forwards.size > 0)
			forwardTweeners = forwards.ToArray();
		else
			forwardTweeners = new UITweener[0];
		
		if (backwards.size > 0)
			backwardTweeners = backwards.ToArray();
		else
			backwardTweeners = new UITweener[0];
		
		popUpQueue = new BetterList<AchievementPopUpInfo>();
		DeactivateImmediately ();
	}
	
	public void ShowPopUp (string title, string message)
	{
		// Only one routine runs at a time; requests that arrive meanwhile wait in FIFO order.
		if (isRunning)
		{
			popUpQueue.Add(new AchievementPopUpInfo(title, message));
			return;
		}
		
		if (this.messageLabel != null)
			this.messageLabel.text = message;
		if (this.titleLabel != null)
			this.titleLabel.text = title;
		
		StartCoroutine (ShowPopUpRoutine ());
	}
	
	/************************************************************************************/
	
	IEnumerator ShowPopUpRoutine ()
	{
		isRunning = true;
		
		// Play forwards tweeners
		foreach (UITweener t in forwardTweeners)
		{
			t.Play(true);
			t.Reset ();
		}
		
		popupParticle.Play ();
		
		// With forwardTransitionTime 0.5, messageTime 1 and audioDelay 1, this waits 0.5s and the
		// next wait adds 1s, so the audio starts audioDelay before the backward tweeners.
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(forwardTransitionTime + messageTime - audioDelay, this);
		
		popupAudio.Play ();
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(audioDelay, this);
		
		popupParticle.Stop ();
		
		// Play backwards tweeners
		foreach (UITweener t in backwardTweeners)
		{
			t.Play(false);
			t.Reset ();
		}
		
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(backwardTransitionTime + queueDelay, this);
		
		// The flag is cleared before dequeuing so that ShowPopUp starts a new routine for the next
		// entry instead of queueing it again.
		isRunning = false;
		
		if (popUpQueue.size > 0)
		{
			ShowPopUp(popUpQueue[0].title, popUpQueue[0].message);
			popUpQueue.RemoveAt (0);
		}
	}
	
	/************************************************************************************/
	
	public void DeactivateImmediately ()
	{
		foreach (UITweener t in forwardTweeners)
		{
			// Sampling at 0 puts each forward tweener in its starting state before it is disabled.
			t.Sample(0f, true);
			t.enabled = false;
		}
		
		foreach (UITweener t in backwardTweeners)
		{
			t.enabled = false;
		}
	}
}
