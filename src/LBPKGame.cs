/*
 * Runs the game lifecycle as coroutines and announces each phase through static events. Each
 * public override starts its routine on the caller's behaviour, so a routine can keep running
 * after this object is deactivated partway through, as in suspend, stop and abort. isStarted
 * separates a first start, with fade, countdown and missions, from a resume after a suspend.
 * isInitialized makes onInitialize and onDeinitialize fire once per pairing. The death and respawn
 * routines play transition animations, wait out their lengths and toggle the player controller's
 * renderers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LBPKGame : GameBase
{
	[System.Serializable]
	public class AnimationInfo
	{
		public Animation animationNode;
		public string animationName;
	}

	public delegate void GameStateHandler();
	public static event GameStateHandler onGameStart;
	public static event GameStateHandler onGameEnd;
	public static event GameStateHandler onPlayerReset;
	public static event GameStateHandler onSpecialPlayerReset;
	public static event GameStateHandler onPlayerDie;
	public static event GameStateHandler onPlayerAlive;


	public static event GameStateHandler onInitialize;
	public static event GameStateHandler onDeinitialize;
	public static event GameStateHandler onActivateGame;
	public static event GameStateHandler onDeactivateGame;

	// Inspector wrangling
	public Animation[] countdownTransitionAnimations;
	public string countdownAnimationName;
	public AnimationInfo[] suspensionAnimations;

	public AnimationInfo[] resumeAnimations;

	public LBPKCarController playerController;
	public Animation[] deathTransitionAnimations;
	public string deathAnimationName;
	public string deathWhistleSound = "DeathWhistle";
	public string deathPopSound = "DeathPop";
	public string deathCartSound = "DeathCart";

	public ParticleSystem deathParticleSystem;
	public Transform deathParticleParent;

	public Animation[] spawnTransitionAnimations;
	public string spawnAnimationName;
	public string spawnSound = "CheckpointSpawn";
	public float spawnTransitionLength;

	public Transform spawnPoint;

    public Animation cameraAnimation;
    public Transform cameraObjectTransform;

    private Quaternion cameraRotation;
    private Vector3 cameraPosition;

    [SerializeField]
    private FlurryEventBase[] onGameStartFlurryEvents;
    [SerializeField]
    private FlurryEventBase[] onGameEndFlurryEvents;

    private bool isStarted = false;
	private bool isInitialized = false;
	private float countdownTransitionLength;
	private float deathTransitionLength;

	void Awake()
	{
		// Captures the camera's starting pose so a first start can restore it after
		// cameraAnimation has moved it.
		cameraRotation = cameraObjectTransform.localRotation;
		cameraPosition = cameraObjectTransform.localPosition;
		countdownTransitionLength = AnimationHelper.CalculateAnimationLength(countdownTransitionAnimations, countdownAnimationName);
		deathTransitionLength = AnimationHelper.CalculateAnimationLength(deathTransitionAnimations, deathAnimationName);
	}

    public override Coroutine StartGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
    {
        return behaviourToPlayFrom.StartCoroutine(StartGameRoutine(variant));
    }

    public override Coroutine SuspendGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
    {
        return behaviourToPlayFrom.StartCoroutine(SuspendGameRoutine(variant));
    }

    public override Coroutine StopGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
	{
		return behaviourToPlayFrom.StartCoroutine(StopGameRoutine());
	}

    public override Coroutine AbortGame(MonoBehaviour behaviourToPlayFrom, int variant = -1)
    {
        return behaviourToPlayFrom.StartCoroutine(AbortGameRoutine());
    }

    public override Coroutine KillPlayer(MonoBehaviour behaviourToPlayFrom, int variant)
	{
		return behaviourToPlayFrom.StartCoroutine(KillPlayerRoutine());
	}

    public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1)
    {
        return behaviourToPlayFrom.StartCoroutine(ResetPlayerRoutine(variant));
    }


    IEnumerator StartGameRoutine(int resumeAnimationID)
	{
		Debug.Log(name + " StartGameRoutine, isStarted:" + isStarted);
		// This branch runs on a first start, or after a stop or abort; a suspended game keeps
		// isStarted and takes the resume branch.
		if (isStarted == false)
		{
			isStarted = true;

            foreach (var flurryEvent in onGameStartFlurryEvents)
            {
                flurryEvent.DoFlurryEvent();
            }

            MissionController.instance.ShowMissions();

			// Awaits the fade panel before touching the camera.
			yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");

			cameraAnimation.Stop();
			cameraObjectTransform.localPosition = cameraPosition;
			cameraObjectTransform.localRotation = cameraRotation;

			gameObject.SetActive(true);
			yield return null;

			// onInitialize fires here, before onActivateGame further down, so any listener that
			// subscribes during initialization still receives activation.
			Initialize();
			yield return null;

			// Raised only on a first start; the resume branch resets through ResetPlayerRoutine
			// instead.
			if (onSpecialPlayerReset != null)
				onSpecialPlayerReset();
			yield return null;

			yield return PanelManager.instance.ActivatePanel("LBPKCountdown");
			// PlayCountdownAnimation starts the clips and returns the length precomputed in Awake,
			// which is how long this waits.
			yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(PlayCountdownAnimation(), this);
			// Not awaited, so activation follows at once without waiting for the GUI panel.
			PanelManager.instance.ActivatePanel("LBPKGUI");

			MissionController.instance.HideMissions();

			if (onActivateGame != null)
				onActivateGame();
			else
				Debug.Log("No activate");

			if (onGameStart != null)
				onGameStart();
			else
				Debug.Log("No game start");
		}
		else
		{
			gameObject.SetActive(true);
			yield return null;

			Initialize();
			yield return null;

			// Variant 0 takes the immediate path in ResetPlayerRoutine: renderers back on, resume
			// animations, and no spawn wait.
			StartCoroutine(ResetPlayerRoutine(0));

			PanelManager.instance.ActivatePanel("LBPKGUI");
			if (onActivateGame != null)
				onActivateGame();
			else
				Debug.Log("No activate");

			// -1 skips the animation; otherwise the routine holds until that suspensionAnimations
			// entry stops playing.
			if (resumeAnimationID >= 0)
			{
				suspensionAnimations[resumeAnimationID].animationNode.Play(suspensionAnimations[resumeAnimationID].animationName);
				yield return null;
				while (suspensionAnimations[resumeAnimationID].animationNode.IsPlaying(suspensionAnimations[resumeAnimationID].animationName))
					yield return null;
			}
		}
	}

    IEnumerator SuspendGameRoutine(int suspensionAnimationID)
	{
		if (suspensionAnimationID >= 0)
		{
			suspensionAnimations[suspensionAnimationID].animationNode.Play(suspensionAnimations[suspensionAnimationID].animationName);
			yield return null;
			while (suspensionAnimations[suspensionAnimationID].animationNode.IsPlaying(suspensionAnimations[suspensionAnimationID].animationName))
				yield return null;
		}
		// The object goes inactive before onDeactivateGame; the routine carries on only when it
		// was started on another object's behaviour.
		gameObject.SetActive(false);

		if (onDeactivateGame != null)
			onDeactivateGame();
		else
			Debug.Log("No deactivate");

		// Deinitialize comes one frame after deactivation. isStarted stays true, so the next
		// StartGame resumes instead of replaying the intro.
		yield return null;
		Deinitialize();
	}

    IEnumerator StopGameRoutine()
	{
        Debug.Log(name + " StopGameRoutine");
        // Cleared first so a later StartGame runs the full intro again.
        isStarted = false;

        foreach (var flurryEvent in onGameEndFlurryEvents)
        {
            flurryEvent.DoFlurryEvent();
        }

        yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");

		if (onDeactivateGame != null)
			onDeactivateGame();
		else
			Debug.Log("No deactivate");

        Debug.Log("game gameend");
        if (onGameEnd != null)
			onGameEnd();
		else
			Debug.Log("No game end");

		yield return null;
		Deinitialize();

		gameObject.SetActive(false);
	}

    IEnumerator AbortGameRoutine()
    {
        isStarted = false;

        foreach (var flurryEvent in onGameEndFlurryEvents)
        {
            flurryEvent.DoFlurryEvent();
        }

        // Skips the fade when that panel is already current, unlike StopGameRoutine.
        if (PanelManager.instance.currentPanel != "LBPKFadeOut")
        {
            yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");
        }

        if (onDeactivateGame != null)
            onDeactivateGame();
        else
            Debug.Log("No deactivate");

        Debug.Log("game abort");
        if (onGameEnd != null)
            onGameEnd();
        else
            Debug.Log("No game end");

        yield return null;
        Deinitialize();

        gameObject.SetActive(false);
    }

    IEnumerator KillPlayerRoutine()
	{
		if (onPlayerDie != null)
			onPlayerDie();

		AudioManager.instance.Play(deathWhistleSound);
		// Waits the death clip length computed in Awake before hiding the player.
		yield return new WaitForSeconds(PlayDeathAnimation());

		playerController.DeactivateRenderers();
		// The burst is moved to deathParticleParent's pose each time rather than being parented to
		// it.
		deathParticleSystem.transform.position = deathParticleParent.position;
		deathParticleSystem.transform.rotation = deathParticleParent.rotation;
		deathParticleSystem.Play();

		AudioManager.instance.Play(deathPopSound);
		AudioManager.instance.Play(deathCartSound);

		// One frame lets particles spawn, so the loop below does not end at once on a count of
		// zero.
		yield return null;

		while (deathParticleSystem.particleCount > 0)
			yield return null;
	}

    IEnumerator ResetPlayerRoutine(int variant = -1)
    {
        Debug.Log(name + "ResetPlayerRoutine");
		playerController.DeactivateRenderers();

		if (onPlayerDie != null)
			onPlayerDie();

		if (onPlayerReset != null)
			onPlayerReset();

		// -1 is a checkpoint respawn with the spawn transition; any other variant restores the
		// player at once with the resume animations.
		if (variant == -1)
        {
			yield return null;

			// The spawn point takes the player's current pose before the spawn transition starts.
			spawnPoint.position = playerController.transform.position;
			spawnPoint.rotation = playerController.transform.rotation;
			AudioManager.instance.Play(spawnSound);

			// spawnTransitionLength is set in the inspector, not derived from the clips as the
			// countdown and death lengths are.
			yield return new WaitForSeconds(PlaySpawnAnimation());

			playerController.ActivateRenderers();
			if (onPlayerAlive != null)
				onPlayerAlive();

			yield return null;

			playerController.Jump(14);
			// Rewinds the first death transition object to the clip's first frame so the next
			// death starts from its start pose.
			deathTransitionAnimations[0].gameObject.SampleAnimation(deathTransitionAnimations[0].GetClip(deathAnimationName), 0);
		}
		else
		{
			playerController.ActivateRenderers();
			if (onPlayerAlive != null)
				onPlayerAlive();

			foreach (var ai in resumeAnimations)
			{
				ai.animationNode.Play(ai.animationName);
			}

			yield return null;

			playerController.Jump(1);
			deathTransitionAnimations[0].gameObject.SampleAnimation(deathTransitionAnimations[0].GetClip(deathAnimationName), 0);
		}
	}

	float PlayCountdownAnimation()
	{
		foreach (var a in countdownTransitionAnimations)
		{
			a.Play(countdownAnimationName);
		}

		return countdownTransitionLength;
	}

	float PlayDeathAnimation()
	{
		foreach (var a in deathTransitionAnimations)
		{
			a.Play(deathAnimationName);
		}

		return deathTransitionLength;
	}

	float PlaySpawnAnimation()
	{
		foreach (var a in spawnTransitionAnimations)
		{
			a.Play(spawnAnimationName);
		}

		return spawnTransitionLength;
	}

	void Initialize()
	{
		// The guard turns repeated calls into no-ops, so the resume path can call Initialize
		// without raising onInitialize again.
		if (isInitialized == true)
			return;
		isInitialized = true;

		if (onInitialize != null)
			onInitialize();
	}

	void Deinitialize()
	{
		// Mirrors Initialize: onDeinitialize fires only after a matching onInitialize.
		if (isInitialized == false)
			return;
		isInitialized = false;

		if (onDeinitialize != null)
			onDeinitialize();
	}
}
