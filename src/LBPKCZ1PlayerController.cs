/*
 * Controls a player that switches between two x positions. Once LBPKCZ1Game initializes, it binds
 * activate, deactivate and outro handlers; while active it weights lean animations from horizontal
 * input and, past a threshold, jumps to the other position. Awake and OnDestroy manage the
 * lifetime subscriptions, and Initialize and Deinitialize manage the per-game ones. sideMultiplier
 * holds the current side, -1 at negative x and +1 at positive x, and transitioning blocks new
 * jumps until a switch ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LBPKCZ1PlayerController : MonoBehaviour
{
	public float xOffset = 0f;

	public Transform playerTransform;

	public Animation targetAnimation;
	public string animationName;
	public string animationOutro;
	public ParticleSystem[] lightningParticles;
	public float horizontalInputThreshold = 0.2f;
	public float inputFilterStrength = 18f;
	public float animationSpeed = 1;

	public Transform cameraTransform;
	public Transform cameraRoot;

	public Animation playerAnimation;

	private bool transitioning = false;
	private bool isActive = false;
	private float filteredInput = 1f;
	private int sideMultiplier = -1;

	public string elecLoopID = "CZ1ElecArcLoop";
	public string jumpStartID = "JumpStart";

	public string idleAnimationName = "Idle";
	public string jumpLeftAnimationName = "JumpLeft";
	public string jumpRightAnimationName = "JumpRight";
	public string jumpSoundID = "CZ1Jump";
	public string leanLeftAnimationName = "LeanLeft";
	public string leanRightAnimationName = "LeanRight";

	void Awake()
	{
		LBPKCZ1Game.onInitialize += Initialize;
		LBPKCZ1Game.onDeinitialize += Deinitialize;

		LBPKCZ1Game.onInitialize += ResetPlayer;

		// Separate layers let idle, both leans and the jumps play together; the jumps sit on the
		// highest layer, so they override the leans while they run.
		playerAnimation[idleAnimationName].layer = 1;
		playerAnimation[jumpLeftAnimationName].layer = 4;
		playerAnimation[jumpRightAnimationName].layer = 4;
		playerAnimation[leanLeftAnimationName].layer = 2;
		playerAnimation[leanRightAnimationName].layer = 3;

		foreach (var a in lightningParticles)
		{
			a.Stop();
		}
	}

	void OnDestroy()
	{
		LBPKCZ1Game.onInitialize -= Initialize;
		LBPKCZ1Game.onDeinitialize -= Deinitialize;

		LBPKCZ1Game.onInitialize -= ResetPlayer;
		Deinitialize();
	}

	void Initialize()
	{
		LBPKCZ1Game.onActivateGame += Activate;
		LBPKCZ1Game.onDeactivateGame += Deactivate;
		LBPKCZ1Game.onGameOutro += OnGameOutro;

		targetAnimation.gameObject.SampleAnimation(targetAnimation.GetClip(animationName), 0);

		sideMultiplier = -1;
		playerTransform.localPosition = xOffset * sideMultiplier * Vector3.right;

		// Undoes OnGameOutro's reparenting so the camera follows cameraRoot again.
		cameraTransform.parent = cameraRoot;
		cameraTransform.localPosition = Vector3.zero;
		cameraTransform.localRotation = Quaternion.identity;
	}

	void Deinitialize()
	{
		LBPKCZ1Game.onActivateGame -= Activate;
		LBPKCZ1Game.onDeactivateGame -= Deactivate;
		LBPKCZ1Game.onGameOutro -= OnGameOutro;
	}

	void Activate()
	{
		isActive = true;
		sideMultiplier = -1;
		transitioning = false;
		filteredInput = 0f;
		playerTransform.localPosition = xOffset * sideMultiplier * Vector3.right;

		targetAnimation[animationName].speed = animationSpeed;
		targetAnimation.Play(animationName);

		foreach (var a in lightningParticles)
		{
			a.Play();
		}

		AudioManager.instance.Play(jumpStartID);
		AudioManager.instance.Play(elecLoopID);

		// All three clips play at once on their own layers; the leans start at weight 0, and
		// FixedUpdate then drives them from input.
		playerAnimation.Play(idleAnimationName);
		playerAnimation.Play(leanLeftAnimationName);
		playerAnimation.Play(leanRightAnimationName);

		playerAnimation[idleAnimationName].weight = 1;
		playerAnimation[leanLeftAnimationName].weight = 0;
		playerAnimation[leanRightAnimationName].weight = 0;
	}

	void Deactivate()
	{
		isActive = false;

		targetAnimation.Stop();
		AudioManager.instance.Stop(elecLoopID);
		foreach (var a in lightningParticles)
		{
			a.Stop();
		}
	}

	void ResetPlayer()
	{
		targetAnimation.gameObject.SampleAnimation(targetAnimation.GetClip(animationName), 0);
		playerTransform.localPosition = xOffset * sideMultiplier * Vector3.right;
	}

	void FixedUpdate()
	{
		if (!isActive)
		{
			return;
		}

		// Raw input is copied each step; e.g. -0.6 gives the left lean weight 0.6 and the right
		// lean weight 0.
		filteredInput = InputManager.instance.horizontalInputNoDeadzone;

		playerAnimation[leanLeftAnimationName].weight = Mathf.Clamp01(-filteredInput);
		playerAnimation[leanRightAnimationName].weight = Mathf.Clamp01(filteredInput);
	}

	void Update()
	{
		if (!isActive || transitioning)
			return;

		// Side change
		if (filteredInput * -sideMultiplier >= horizontalInputThreshold)
		{
			// Input must push toward the other side. On the -1 side, 0.3 gives 0.3 * 1 ≥ 0.2 and
			// jumps while -0.3 does not; on the +1 side the signs reverse.
			StartCoroutine(ChangeSideRoutine());
		}
	}

	IEnumerator ChangeSideRoutine()
	{
		transitioning = true;
		foreach (var p in lightningParticles)
		{
			p.Stop();
			p.Clear();
		}

		// Leaving the +1 side uses the left jump clip; leaving the -1 side uses the right one.
		StartCoroutine(DelayCrossfadeOut(sideMultiplier == 1 ? jumpLeftAnimationName : jumpRightAnimationName, 0.3f));

		AudioManager.instance.Play(jumpSoundID);

		float lerpValue = 0;
		while (lerpValue < 1f)
		{
			// Progress is scaled by the jump clip's length, so the move lasts as long as that
			// clip. Mathf.Lerp clamps any overshoot past 1.
			lerpValue += Time.deltaTime / playerAnimation[sideMultiplier == 1 ? jumpLeftAnimationName : jumpRightAnimationName].length;
			playerTransform.localPosition = Mathf.Lerp(xOffset * sideMultiplier, xOffset * -sideMultiplier, lerpValue) * Vector3.right;
			yield return null;
		}

		foreach (var p in lightningParticles)
		{
			p.Play();
		}

		// Flipping only here keeps the lerp endpoints and the clip lookup fixed during the move;
		// Update checks the new side once transitioning clears.
		sideMultiplier *= -1;
		transitioning = false;
	}

	IEnumerator DelayCrossfadeOut(string animationName, float crossFadeTime)
	{
		playerAnimation.Play(animationName);

		// Waits until crossFadeTime before the clip's end, then fades its weight to 0 over that
		// time; e.g. a 1 s clip with 0.3 starts fading at 0.7 s.
		while (playerAnimation[animationName].time < playerAnimation[animationName].length - crossFadeTime)
		{
			yield return null;
		}

		playerAnimation.Blend(animationName, 0, crossFadeTime);
	}

	void OnGameOutro()
	{
		cameraTransform.parent = transform.parent;
		targetAnimation.Play(animationOutro);
	}
}
