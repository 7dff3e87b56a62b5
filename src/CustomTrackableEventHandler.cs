/*
 * Shows or hides an AR target's child renderers and UI widgets as its trackable is found or lost,
 * and plays an appear-then-loop animation with particles and optional audio. Start caches the
 * TrackableBehaviour on the same object and forces the hidden state. Initialize and Deinitialize
 * register or unregister with it and also reset to hidden. A change into DETECTED or TRACKED from
 * any other status starts a coroutine that reports success to the manager after arCompletionDelay
 * seconds. Losing the target stops that coroutine, so success needs an unbroken sighting.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class CustomTrackableEventHandler : MonoBehaviour,
                                           ITrackableEventHandler {
	#region PRIVATE_MEMBER_VARIABLES
	
	/// <summary>
	/// Taken from the same GameObject in Start and may be null, which is why registration and the
	/// lost log check it first.
	/// </summary>
	private TrackableBehaviour mTrackableBehaviour;

	public Animation targetAnimation;

	public string appearAnimationName;
	public string loopAnimationName;

	public ARManager manager;

	/// <summary>
	/// Seconds the target must stay found before ReportSuccess is called.
	/// </summary>
	public float arCompletionDelay = 3f;

	public ARCameraInterpolation arCameraInterpolation;

	public ParticleSystem startParticleSystem;
	public ParticleSystem loopParticleSystem;

	public string audioID;

	#endregion // PRIVATE_MEMBER_VARIABLES

	#region UNTIY_MONOBEHAVIOUR_METHODS
	
	void Start()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();

		// Starts hidden so nothing is drawn before the first found event.
		OnTrackingLost();
	}
	#endregion // UNTIY_MONOBEHAVIOUR_METHODS

	#region PUBLIC_METHODS

	/// <summary>
	/// Implementation of the ITrackableEventHandler function called when the
	/// tracking state changes.
	/// </summary>
	public void OnTrackableStateChanged(
									TrackableBehaviour.Status previousStatus,
									TrackableBehaviour.Status newStatus)
	{
		// Both DETECTED and TRACKED count as found, and a change between them is the same sighting;
		// every other status hides the content.
		if (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED)
		{
			// Keeps a second TrackingRoutine from starting while one from the same sighting is
			// already running.
			if (previousStatus != TrackableBehaviour.Status.DETECTED &&
				previousStatus != TrackableBehaviour.Status.TRACKED)
			{
				OnTrackingFound();
			}
		}
		else
		{
			OnTrackingLost();
		}
	}

	/// <summary>
	/// Initializes the trackable
	/// </summary>
	public void Initialize() {
		if (mTrackableBehaviour) {
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}

		OnTrackingLost();
	}

	/// <summary>
	/// Dereferences the trackable
	/// </summary>
	public void Deinitialize() {
		if (mTrackableBehaviour) {
			mTrackableBehaviour.UnregisterTrackableEventHandler(this);
		}

		OnTrackingLost();
	}
	#endregion // PUBLIC_METHODS
	
	#region PRIVATE_METHODS
	
	
	private void OnTrackingFound()
	{
        var rendererComponents = GetComponentsInChildren<Renderer>();
        foreach (var component in rendererComponents)
        {
            component.enabled = true;
        }

        foreach (var widget in GetComponentsInChildren<UIWidget>())
        {
            widget.enabled = true;
        }

		StartCoroutine( TrackingRoutine() );

		if (arCameraInterpolation != null) {
			arCameraInterpolation.InitializeTransform();
		}

		// Stop and Clear before Play restart the loop effect from empty rather than continuing
		// leftover particles.
		loopParticleSystem.Stop ();
		loopParticleSystem.Clear ();
		loopParticleSystem.Play ();

		Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " found");
	}

	public void OnTrackingLost()
	{
        var rendererComponents = GetComponentsInChildren<Renderer>();
        foreach (var component in rendererComponents)
        {
            component.enabled = false;
        }

        foreach (var widget in GetComponentsInChildren<UIWidget>())
        {
            widget.enabled = false;
        }

		// Cancels a pending TrackingRoutine, so losing the target before the delay ends means
		// ReportSuccess is never reached.
		StopAllCoroutines ();

		targetAnimation.Stop ();
		loopParticleSystem.Stop ();
		startParticleSystem.Stop ();

		if (mTrackableBehaviour) {
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		}
	}

	IEnumerator TrackingRoutine() {
		// Poses the model at the appear clip's first frame in the same frame the renderers are
		// re-enabled.
		targetAnimation.gameObject.SampleAnimation (targetAnimation.GetClip (appearAnimationName), 0f);
		targetAnimation.Rewind (appearAnimationName);

		if (!string.IsNullOrEmpty (audioID)) {
			AudioManager.instance.Play (audioID);
		}

		targetAnimation.Play (appearAnimationName);
		// The loop clip begins only once the appear clip finishes.
		targetAnimation.PlayQueued (loopAnimationName);
		startParticleSystem.Play ();

		// With the default of 3, success is reported three seconds after the target is found,
		// unless it is lost first.
		yield return new WaitForSeconds (arCompletionDelay);

		manager.ReportSuccess ();
	}
	#endregion // PRIVATE_METHODS
}
