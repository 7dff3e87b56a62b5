using UnityEngine;

/// <summary>
/// Running on a spline: tilt strafes, a swipe up jumps and a swipe down rolls. A swipe made during
/// a jump or roll is queued until it ends. A hit plays the high or low death clip, and the death is
/// reported when that clip ends. Subclasses give the sounds and the step check.
/// </summary>
public class UNCGamePlayerRunBase : UNCGamePlayer
{
	public float runSpeed = 10f;
	public Transform drakeRoot;
	public Transform playerAnchor;
	[SerializeField]
	private float horizontalInputFactor = 1f;
	[SerializeField]
	private float tiltBlendMaxTreshold = 10f;
	[HideInInspector]
	public bool dying = false;

	private enum actions { none, jump, roll };

	private bool jumping;
	private bool rolling;
	private actions queuedAction = actions.none;
	private bool deathLow;
	private string killedBy;

	protected override void MyAwake()
	{
		base.MyAwake();
		UNCGame.onPlayerReset += PlayerReset;
	}

	protected override void MyOnDestroy()
	{
		base.MyOnDestroy();
		UNCGame.onPlayerReset -= PlayerReset;
	}

	/// <summary>
	/// A new track (start, respawn or return from a minigame) starts alive and on the ground.
	/// </summary>
	private void PlayerReset()
	{
		dying = false;
		deathLow = false;
		ResetControl();
	}

	public override float EnterControl(float moduleProgression)
	{
		// Strafing fades in while entering the run.
		MoveRoot(moduleProgression);
		CheckStepsEnter();
		return 0f;
	}

	public override float ActOnInput(float moduleProgression)
	{
		if (dying)
		{
			UNCGamePlayerAnimation.PlayerAnimation death = deathLow ? UNCGamePlayerAnimation.instance.runHitLow : UNCGamePlayerAnimation.instance.runHit;
			if (!death.IsPlaying())
			{
				base.Die(killedBy);
			}
			return 1f;
		}

		if (jumping && !UNCGamePlayerAnimation.instance.runJump.IsPlaying())
		{
			jumping = false;
			PlayJumpOut();
			DoQueuedAction();
		}
		else if (rolling && !UNCGamePlayerAnimation.instance.runRoll.IsPlaying())
		{
			rolling = false;
			PlayRollOut();
			DoQueuedAction();
		}

		MoveRoot(1f);

		if (!jumping && !rolling)
		{
			CheckSteps();
		}
		return 0f;
	}

	public override float ExitControl(float moduleProgression)
	{
		if (dying)
		{
			return ActOnInput(moduleProgression);
		}

		// Strafing fades out toward the next segment.
		MoveRoot(1f - moduleProgression);
		CheckStepsExit();
		return 0f;
	}

	/// <summary>
	/// A high hit stops the runner; a low hit trips him and he slides on while the low clip plays.
	/// </summary>
	public void Die(bool high, string killedBy)
	{
		if (dying)
		{
			return;
		}

		dying = true;
		deathLow = !high;
		this.killedBy = killedBy;
		jumping = false;
		rolling = false;
		queuedAction = actions.none;

		UNCScoreManager.instance.HandleKill();
		SpecialPowerManager.instance.BlockSpecialPower();

		PlayHit();
		if (high)
		{
			UNCGameAudioManager.instance.voJungleTempleHitHigh.Play();
			PlayHitHighFall();
			UNCGamePlayerAnimation.instance.runHit.Play();
		}
		else
		{
			UNCGameAudioManager.instance.voJungleTempleHitLow.Play();
			PlayHitLowFall();
			UNCGamePlayerAnimation.instance.runHitLow.Play();
		}
	}

	public override void Die(string killedBy)
	{
		Die(true, killedBy);
	}

	public bool IsPlayingDeathLow()
	{
		return dying && deathLow && UNCGamePlayerAnimation.instance.runHitLow.IsPlaying();
	}

	public bool IsDeathLow()
	{
		return deathLow;
	}

	public bool GetJumping()
	{
		return jumping;
	}

	public bool GetRolling()
	{
		return rolling;
	}

	public void ClearQueuedAction()
	{
		queuedAction = actions.none;
	}

	/// <summary>
	/// Jumps and rolls in progress end at once; dying is left to the player reset.
	/// </summary>
	public override void ResetControl()
	{
		base.ResetControl();
		jumping = false;
		rolling = false;
		queuedAction = actions.none;
	}

	/// <summary>
	/// The handler is added or removed only on a real state change, so it is never subscribed
	/// twice.
	/// </summary>
	public override void SetRunning(bool state)
	{
		if (!state && isRunning)
		{
			TouchInputHandler.onApproxSwipe -= HandleSwipeInput;
			isRunning = state;
		}
		else if (state && !isRunning)
		{
			TouchInputHandler.onApproxSwipe += HandleSwipeInput;
			isRunning = state;
		}
	}

	private bool HandleSwipeInput(SwipeDirection swipeDirection)
	{
		if (dying)
		{
			return true;
		}

		actions action = swipeDirection == SwipeDirection.Up ? actions.jump : swipeDirection == SwipeDirection.Down ? actions.roll : actions.none;
		if (action == actions.none)
		{
			return false;
		}

		if (jumping || rolling)
		{
			queuedAction = action;
		}
		else
		{
			DoAction(action);
		}
		return true;
	}

	private void DoQueuedAction()
	{
		actions action = queuedAction;
		queuedAction = actions.none;
		DoAction(action);
	}

	private void DoAction(actions action)
	{
		if (action == actions.jump)
		{
			jumping = true;
			UNCGamePlayerAnimation.instance.runJump.Play();
			PlayJumpIn();
		}
		else if (action == actions.roll)
		{
			rolling = true;
			UNCGamePlayerAnimation.instance.runRoll.Play();
			PlayRollIn();
		}
	}

	/// <summary>
	/// Puts the root on the anchor plus the strafe offset, facing along the path.
	/// </summary>
	private void MoveRoot(float strafeFactor)
	{
		Vector3 offset = Vector3.zero;
		Strafe(ref offset, strafeFactor);

		drakeRoot.LookAt(playerAnchor.position + offset + playerAnchor.forward);
		Vector3 eulers = drakeRoot.localEulerAngles;
		eulers.x = 0;
		drakeRoot.localEulerAngles = eulers;

		drakeRoot.position = playerAnchor.position + offset;
	}

	public void Strafe(ref Vector3 offset, float strafeFactor)
	{
		UNCGamePlayerStrafeManager.instance.filteredInput = Mathf.SmoothDamp(UNCGamePlayerStrafeManager.instance.filteredInput, InputManager.instance.horizontalInputNoDeadzone * horizontalInputFactor * strafeFactor, ref UNCGamePlayerStrafeManager.instance.currentVelocity, 0.1f, 8f);
		float oldStrafePos = UNCGamePlayerStrafeManager.instance.currentPosition;
		UNCGamePlayerStrafeManager.instance.currentPosition = Mathf.Lerp(UNCGamePlayerStrafeManager.instance.currentPosition, UNCGamePlayerStrafeManager.instance.filteredInput, Time.deltaTime * UNCGamePlayerStrafeManager.instance.strafeInputFilterStrength);
		offset += playerAnchor.right * UNCGamePlayerStrafeManager.instance.currentPosition;
		float positionChange = (UNCGamePlayerStrafeManager.instance.currentPosition - oldStrafePos);
		TiltRun(positionChange);
	}

	public void TiltRun(float posChange)
	{
		float speed = Mathf.Clamp(posChange / (tiltBlendMaxTreshold * Time.deltaTime), -1f, 1f);
		if (speed < 0)
		{
			UNCGamePlayerStrafeManager.instance.runLeftWeight = -speed;
			UNCGamePlayerStrafeManager.instance.runRightWeight = 0;
		}
		else
		{
			UNCGamePlayerStrafeManager.instance.runLeftWeight = 0;
			UNCGamePlayerStrafeManager.instance.runRightWeight = speed;
		}
		UNCGamePlayerAnimation.instance.runLeft.weight = UNCGamePlayerStrafeManager.instance.runLeftWeight;
		UNCGamePlayerAnimation.instance.runRight.weight = UNCGamePlayerStrafeManager.instance.runRightWeight;
	}

	protected virtual void CheckStepsEnter() { }
	protected virtual void CheckSteps() { }
	protected virtual void CheckStepsExit() { }
	protected virtual void PlayJumpIn() { }
	protected virtual void PlayJumpOut() { }
	protected virtual void PlayRollIn() { }
	protected virtual void PlayRollOut() { }
	protected virtual void PlayHit() { }
	protected virtual void PlayHitHighFall() { }
	protected virtual void PlayHitLowFall() { }
}
