/*
 * Drives the kart character's animation from game and car-controller events. Awake subscribes to
 * the game's initialize and deinitialize events; Initialize then attaches the per-race car and
 * game handlers, and Deinitialize removes them. While the game is active, a StateRoutine coroutine
 * runs for the current driving state, blending lean clips by the steering input that LateUpdate
 * smooths and playing random idle clips; it restarts itself whenever currentState changes. Jumps,
 * landings and boosts run as higher-layer coroutines, and face expressions are set by shifting the
 * face material's texture offset. While inactive, attract mode cycles random clips on a separate
 * Animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class IdleAnimationInfo
{
	public string animationName;
	public int faceID;
	/// <summary>
	/// Compared with a uniform 0..1 roll in PickIdleAnimation, with entries tried in array order,
	/// so a value of 1 or more always wins when reached.
	/// </summary>
	public float chanceFactor = 1f;
}

public class LBPKCarAnimationController : MonoBehaviour
{
	public float minIdleAnimationDelay = 3f;
	public float maxIdleAnimationDelay = 10f;
	public float inAirGroundedThreshold = 0.25f;
	public float leanSmoothSpeed = 1f;
	public float wheelRotationFactor = 1f;
	public float crossFadeTime = 0.3f;
	public float attractModeTime = 1f;
	public int faceMaterialIndex = 1;

	public bool isBoosting { get; private set; }

	public LBPKCarController carController;

	public Animation carAnimationNode;

	public string normalIdle;
	public string normalLeanLeft, normalLeanRight;
	public string leftPowerSlideIdle;
	public string leftPowerSlideLeanLeft, leftPowerSlideLeanRight;
	public string rightPowerSlideIdle;
	public string rightPowerSlideLeanLeft, rightPowerSlideLeanRight;
	public string jump, land, inAir;
	public string boost, alternateBoost;
	public ParticleSystem[] alternateBoostParticleSystems;
	public IdleAnimationInfo[] idleAnimations;

	public Transform[] wheelTransforms;

	public Animation attractModeAnimation;
	public string[] attractModeAnimationClips;


	public Renderer faceRenderer;
	public Vector2[] faceOffsets;

	/// <summary>
	/// Seconds of Normal-state time before the next idle clip, re-rolled between the min and max
	/// delays after each one.
	/// </summary>
	float currentIdleAnimationDelay;

	float smoothedInput; // The smoothed input for kart rotation

	float idleTime; // Time spent in idle

	/// <summary>
	/// Set by the car controller's state events and polled each frame by StateRoutine; defaults to
	/// Normal.
	/// </summary>
	State currentState;
	/// <summary>
	/// True until Activate; while set, LateUpdate holds the idle base pose and cycles attract
	/// clips.
	/// </summary>
	bool attractMode = true;
	float attractModeTimer;
	/// <summary>
	/// attractModeTime plus the length of the last attract clip; its initial 0 lets the first clip
	/// start as soon as the timer becomes positive.
	/// </summary>
	float currentAttractModeAnimationDelay;

	/// <summary>
	/// Only the initialize and deinitialize hooks are held for the object's whole lifetime; the
	/// rest are attached in Initialize.
	/// </summary>
	void Awake()
	{
		LBPKGame.onInitialize += Initialize;
		LBPKGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy()
	{
		LBPKGame.onInitialize -= Initialize;
		LBPKGame.onDeinitialize -= Deinitialize;
		// Deinitialize also runs here so per-race handlers on the static events don't outlive this
		// object.
		Deinitialize();
	}

	/// <summary>
	/// In Unity's Animation, higher layers override lower ones. Idle bases use layer 1, and left
	/// and right leans use layers 2 and 3 at weight 0 so StateRoutine can blend them in. Idle clips
	/// use 5, jump, air and land use 10, boosts 15, cart enter and leave 20, death 25, and
	/// LandInKart 50.
	/// </summary>
	void Start()
	{
		carAnimationNode[normalIdle].layer = 1;

		carAnimationNode[normalLeanLeft].layer = 2;
		carAnimationNode[normalLeanRight].layer = 3;

		carAnimationNode[normalLeanLeft].weight = 0f;
		carAnimationNode[normalLeanRight].weight = 0f;

		carAnimationNode[leftPowerSlideIdle].layer = 1;

		carAnimationNode[leftPowerSlideLeanLeft].layer = 2;
		carAnimationNode[leftPowerSlideLeanRight].layer = 3;

		carAnimationNode[leftPowerSlideLeanLeft].weight = 0f;
		carAnimationNode[leftPowerSlideLeanRight].weight = 0f;

		carAnimationNode[rightPowerSlideIdle].layer = 1;

		carAnimationNode[rightPowerSlideLeanLeft].layer = 2;
		carAnimationNode[rightPowerSlideLeanRight].layer = 3;

		carAnimationNode[rightPowerSlideLeanLeft].weight = 0f;
		carAnimationNode[rightPowerSlideLeanRight].weight = 0f;

		foreach (var info in idleAnimations)
		{
			carAnimationNode[info.animationName].layer = 5;
		}
		// The loop starts at 1, leaving attract clip 0 on its default layer.
		for (int i = 1; i < attractModeAnimationClips.Length; i++)
		{
			attractModeAnimation[attractModeAnimationClips[i]].layer = 5;
		}

		carAnimationNode["EnterCart"].layer = 20;
		carAnimationNode["LeaveCart"].layer = 20;
		carAnimationNode["Death"].layer = 25;

		carAnimationNode[jump].layer = 10; // Jump
		carAnimationNode[inAir].layer = 10; // In air
		carAnimationNode[land].layer = 10; // Land

		carAnimationNode[boost].layer = 15; // Boost
		carAnimationNode[alternateBoost].layer = 15; // Alternate Boost

		carAnimationNode["LandInKart"].layer = 50; // Land In Kart
	}

	void Initialize()
	{
		attractModeTimer = attractModeTime;
		// Samples frame 0 of LeaveCart onto the model as the starting pose.
		carAnimationNode.gameObject.SampleAnimation(carAnimationNode.GetClip("LeaveCart"), 0f);

		LBPKCarController.onSetIdleState += SetIdleState;
		LBPKCarController.onSetLeftPowerSlideState += SetPowerSlideLeftState;
		LBPKCarController.onSetRightPowerSlideState += SetPowerSlideRightState;
		LBPKCarController.onJump += PlayJumpAnimation;
		LBPKCarController.onInAir += SetInAir;
		LBPKCarController.onBoostDrift += PlayBoostDriftAnimation;
		LBPKCarController.onBoostPad += PlayBoostPadAnimation;
		LBPKGame.onActivateGame += Activate;
		LBPKGame.onDeactivateGame += Deactivate;
		LBPKGame.onPlayerDie += OnDeath;
		LBPKGame.onPlayerAlive += OnRespawn;
	}

	void Deinitialize()
	{
		LBPKCarController.onSetIdleState -= SetIdleState;
		LBPKCarController.onSetLeftPowerSlideState -= SetPowerSlideLeftState;
		LBPKCarController.onSetRightPowerSlideState -= SetPowerSlideRightState;
		LBPKCarController.onJump -= PlayJumpAnimation;
		LBPKCarController.onInAir -= SetInAir;
		LBPKCarController.onBoostDrift -= PlayBoostDriftAnimation;
		LBPKCarController.onBoostPad -= PlayBoostPadAnimation;
		LBPKGame.onActivateGame -= Activate;
		LBPKGame.onDeactivateGame -= Deactivate;
		LBPKGame.onPlayerDie -= OnDeath;
		LBPKGame.onPlayerAlive -= OnRespawn;
	}

	void Activate()
	{
		attractMode = false;
		isBoosting = false;
		idleTime = 0f;
		currentIdleAnimationDelay = Random.Range(minIdleAnimationDelay, maxIdleAnimationDelay);
		SetFace(0, 0f);
		// Resumes the state loop with whatever state was last stored in currentState.
		StartCoroutine(StateRoutine(currentState));
	}

	void Deactivate()
	{
		attractMode = true;
		attractModeTimer = attractModeTime;
		// This ends the state loop along with any jump, boost or face-reset routines in progress;
		// Activate later resets isBoosting, idle timing and the face.
		StopAllCoroutines();
	}

	/// <summary>
	/// Starts both lean clips playing at weight 0 on their own layers and cross-fades the idle base
	/// in. Each frame the lean weights then follow smoothedInput, so -0.4 gives left lean 0.4 and
	/// right lean 0.
	/// </summary>
	IEnumerator StateRoutine(State state)
	{
		switch (state)
		{
			case State.Normal:
				carAnimationNode.Play(normalLeanLeft);
				carAnimationNode.Play(normalLeanRight);
				carAnimationNode.CrossFade(normalIdle, crossFadeTime);
				break;
			case State.LeftPowerSlide:
				carAnimationNode.Play(leftPowerSlideLeanLeft);
				carAnimationNode.Play(leftPowerSlideLeanRight);
				carAnimationNode.CrossFade(leftPowerSlideIdle, crossFadeTime);
				break;
			case State.RightPowerSlide:
				carAnimationNode.Play(rightPowerSlideLeanLeft);
				carAnimationNode.Play(rightPowerSlideLeanRight);
				carAnimationNode.CrossFade(rightPowerSlideIdle, crossFadeTime);
				break;
		}

		// Each state change starts with the kart level; LateUpdate then eases smoothedInput toward
		// the input again.
		smoothedInput = 0f;

		while (currentState == state)
		{
			switch (state)
			{
				case State.Normal:
					carAnimationNode[normalLeanLeft].weight = Mathf.Clamp01(-smoothedInput);
					carAnimationNode[normalLeanRight].weight = Mathf.Clamp01(smoothedInput);
					// Idle clips are chosen only in Normal while alive. idleTime is reset only
					// here and in Activate, so it keeps counting across state changes.
					if (!carController.isDead)
					{
						idleTime += Time.deltaTime;
						if (idleTime > currentIdleAnimationDelay)
						{
							currentIdleAnimationDelay = Random.Range(minIdleAnimationDelay, maxIdleAnimationDelay);
							idleTime = 0f;
							carAnimationNode.CrossFade(PickIdleAnimation());
						}
					}
					break;
				case State.LeftPowerSlide:
					carAnimationNode[leftPowerSlideLeanLeft].weight = Mathf.Clamp01(-smoothedInput);
					carAnimationNode[leftPowerSlideLeanRight].weight = Mathf.Clamp01(smoothedInput);
					break;
				case State.RightPowerSlide:
					carAnimationNode[rightPowerSlideLeanLeft].weight = Mathf.Clamp01(-smoothedInput);
					carAnimationNode[rightPowerSlideLeanRight].weight = Mathf.Clamp01(smoothedInput);
					break;
			}

			yield return null;
		}

		// When currentState changes, a fresh routine for the new state starts and this one ends,
		// keeping one loop per Activate call.
		StartCoroutine(StateRoutine(currentState));
	}

	/// <summary>
	/// In attract mode, the idle base is cross-faded every frame, and a random clip is cross-faded
	/// on attractModeAnimation whenever the timer passes the current delay. With attractModeTime 1
	/// and a 2.5 s clip, the next pick comes 3.5 s later.
	/// </summary>
	void LateUpdate()
	{
		if (attractMode)
		{
			carAnimationNode.CrossFade(normalIdle, crossFadeTime);
			attractModeTimer += Time.deltaTime;
			if (attractModeTimer > currentAttractModeAnimationDelay)
			{
				// Random.Range with int bounds excludes the upper bound, so every index from 0 to
				// Length-1 can come up.
				string clip = attractModeAnimationClips[Random.Range(0, attractModeAnimationClips.Length)];
				currentAttractModeAnimationDelay = attractModeTime + attractModeAnimation[clip].length;
				attractModeTimer = 0;
				attractModeAnimation.CrossFade(clip);
			}
		}

		// Lean smoothing and wheel spin run only for an active, living kart before game over.
		if (!carController.isActive || carController.isDead || carController.gameOver) { return; }

		// Lerp factor is deltaTime*leanSmoothSpeed, so with the default 1 at 60 fps each frame
		// closes about 1/60 of the gap to the horizontal input.
		smoothedInput = Mathf.Lerp(smoothedInput, InputManager.instance.horizontalInput, Time.deltaTime * leanSmoothSpeed);

		foreach (Transform wheel in wheelTransforms)
		{
			// Transform.Rotate works in degrees and local space by default, so wheels spin about
			// their own -X axis at currentVelocity*wheelRotationFactor degrees per second.
			wheel.Rotate(-Vector3.right, carController.currentVelocity * wheelRotationFactor * Time.deltaTime);
		}
	}

	/// <summary>
	/// These three handlers only change currentState; the running StateRoutine notices on its next
	/// frame and hands off.
	/// </summary>
	void SetIdleState()
	{
		currentState = State.Normal;
	}

	void SetPowerSlideLeftState()
	{
		currentState = State.LeftPowerSlide;
	}

	void SetPowerSlideRightState()
	{
		currentState = State.RightPowerSlide;
	}

	void PlayJumpAnimation()
	{
		// Stopping all three air clips first makes the jump restart from its beginning even
		// mid-air.
		carAnimationNode.Stop(jump);
		carAnimationNode.Stop(land);
		carAnimationNode.Stop(inAir);
		carAnimationNode.CrossFade(jump, 0.1f);

		// Each call starts another InAirRoutine, and earlier ones are not stopped.
		StartCoroutine(InAirRoutine());
	}

	void SetInAir()
	{
		carAnimationNode.Stop(jump);
		carAnimationNode.Stop(land);
		carAnimationNode.Stop(inAir);
		StartCoroutine(InAirRoutine());
	}

	/// <summary>
	/// Queues the in-air loop after the current clip, waits until the kart is grounded and at least
	/// inAirGroundedThreshold seconds have passed, then plays land at full weight. It holds land
	/// for half its length and fades its weight to 0 over the other half, so a 1 s land clip holds
	/// 0.5 s and fades over 0.5 s.
	/// </summary>
	IEnumerator InAirRoutine()
	{
		float lerpTime = 0f;

		carAnimationNode.CrossFadeQueued(inAir, 0.3f);

		// lerpTime reaches 1 after inAirGroundedThreshold seconds (0.25 by default), so land never
		// plays sooner even if the controller already reports grounded.
		while (lerpTime < 1f || !carController.isGrounded)
		{
			lerpTime += Time.deltaTime / inAirGroundedThreshold;
			yield return null;
		}

		carAnimationNode.Play(land);
		carAnimationNode[land].weight = 1f;

		float duration = carAnimationNode.GetClip(land).length;
		yield return new WaitForSeconds(duration * 0.5f);

		lerpTime = 0f;
		while (lerpTime < 1f)
		{
			lerpTime += Time.deltaTime / (duration * 0.5f);
			carAnimationNode[land].weight = Mathf.Lerp(1f, 0f, lerpTime);
			yield return null;
		}
	}

	void PlayBoostDriftAnimation()
	{
		foreach (ParticleSystem ps in alternateBoostParticleSystems) { ps.Stop(); }
		// StopCoroutine by name ends only routines started by name, which both boost handlers do,
		// so a boost still running is cut off before the new one. The pad particles are stopped
		// first in case that boost was a pad boost.
		StopCoroutine("BoostingRoutine");
		StartCoroutine("BoostingRoutine", false);

	}

	void PlayBoostPadAnimation()
	{
		foreach (ParticleSystem ps in alternateBoostParticleSystems) { ps.Stop(); }
		StopCoroutine("BoostingRoutine");
		StartCoroutine("BoostingRoutine", true);
	}

	/// <summary>
	/// Plays the boost clip, or alternateBoost with particles for pads, at full weight for 65% of
	/// its length, then fades its weight to 0 over the remaining 35%. A 2 s clip holds 1.3 s and
	/// fades over 0.7 s, and isBoosting stays true for that whole span.
	/// </summary>
	IEnumerator BoostingRoutine(bool isPadAnimation)
	{
		isBoosting = true;
		if (isPadAnimation) { foreach (ParticleSystem ps in alternateBoostParticleSystems) { ps.Play(); } }

		carAnimationNode.Stop(boost);
		carAnimationNode.Stop(alternateBoost);

		string animToUse = isPadAnimation ? alternateBoost : boost;

		carAnimationNode.CrossFade(animToUse, 0.1f);

		float duration = carAnimationNode.GetClip(animToUse).length;
		yield return new WaitForSeconds(duration * 0.65f);

		if (isPadAnimation) { foreach (ParticleSystem ps in alternateBoostParticleSystems) { ps.Stop(); } }

		float lerpTime = 0f;
		while (lerpTime < 1f)
		{
			lerpTime += Time.deltaTime / (duration * 0.35f);
			carAnimationNode[animToUse].weight = Mathf.Lerp(1f, 0f, lerpTime);
			yield return null;
		}
		isBoosting = false;
	}

	/// <summary>
	/// Each entry in order gets one roll against its chanceFactor, and the first to pass is chosen;
	/// if none pass, the last entry is used. With factors 0.5 and 0.5, the first is picked half the
	/// time and the second otherwise: a quarter by its own roll plus a quarter as fallback. An
	/// empty idleAnimations array throws at the fallback.
	/// </summary>
	string PickIdleAnimation()
	{
		for (int i = 0; i < idleAnimations.Length; i++)
		{
			if (Random.Range(0f, 1f) < idleAnimations[i].chanceFactor)
			{
				SetFace(idleAnimations[i].faceID, carAnimationNode[idleAnimations[i].animationName].length);
				return idleAnimations[i].animationName;
			}
		}
		SetFace(idleAnimations[idleAnimations.Length - 1].faceID, carAnimationNode[idleAnimations[idleAnimations.Length - 1].animationName].length);
		return idleAnimations[idleAnimations.Length - 1].animationName;
	}

	/// <summary>
	/// Any pending reset is cancelled first, so an older timer can't overwrite a newer face. A
	/// non-zero face with a positive resetTime reverts to face 0 after that many seconds, while
	/// face 0 or a zero time just stays.
	/// </summary>
	public void SetFace(int faceID, float resetTime)
	{
		StopCoroutine("SetFaceResetDelay");
		faceRenderer.materials[faceMaterialIndex].mainTextureOffset = faceOffsets[faceID];
		if ((resetTime > 0f) && (faceID > 0))
		{
			StartCoroutine("SetFaceResetDelay", resetTime);
		}
	}

	/// <summary>
	/// Started and stopped by name in SetFace, so StopCoroutine("SetFaceResetDelay") can cancel it.
	/// </summary>
	IEnumerator SetFaceResetDelay(float resetTime)
	{
		yield return new WaitForSeconds(resetTime);
		SetFace(0, 0f);
	}

	void OnDeath()
	{
		// Face 2 is set with no reset time, so it stays until OnRespawn or Activate sets face 0.
		SetFace(2, 0f);
	}

	void OnRespawn()
	{
		SetFace(0, 0f);
	}

	public enum State
	{
		Normal,
		LeftPowerSlide,
		RightPowerSlide
	}
}
