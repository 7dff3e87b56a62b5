/*
 * Runs the transition out of a climbing segment. It first plays the climb-up animation to its end
 * while the camera uses the exit framing. It then switches to running and moves the player along a
 * spline, starting at headStart and ramping speed up from zero. The climb jog blend fades out as
 * speed rises. The combo is broken and the climb animations are closed once the spline end is
 * reached.
 */
using UnityEngine;
using System.Collections;
using SplineUtilities;

public class UNCGameModuleClimbExit : UNCGameModuleBaseExit
{
	[SerializeField]
	private float headStart;
	
	[SerializeField]
	private UNCGamePlayerClimb playerControl;
	
	[SerializeField]
	private UNCCameraControllerClimb cameraControl;
	
	[SerializeField]
	private Spline spline;
	
	[SerializeField]
	private float accelerationTime;

	public override Coroutine PlayModule()
	{
		return StartCoroutine(ClimbRoutine());
	}
	
	public override UNCModuleSpawnInfo GetNextPosition()
	{
		// The following module starts at the end of this spline.
		return new UNCModuleSpawnInfo(spline.GetPositionOnSpline(1f), Quaternion.identity);
	}
	
	IEnumerator ClimbRoutine()
	{
		playerControl.ResetControl();
		
		// headStart is in normalized spline units, so 0.1 skips the first tenth of the path.
		float distanceTravelled = headStart;
		float clampedParam = 0f;
		
		playerControl.SetRunning(false);

		UNCGamePlayerAnimation.instance.climbUp.weight = 1f;
		UNCGamePlayerAnimation.instance.climbUp.CrossFade();

		float animTime = UNCGamePlayerAnimation.instance.climbUp.length;

		// Waits on the animation's own time reaching its clip length, not on elapsed loop time.
		while (UNCGamePlayerAnimation.instance.climbUp.time < animTime)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			cameraControl.UpdateCameraPosExit();
			cameraControl.UpdateCameraLookAtExit();
			
			yield return null;
		}
		
		UNCGamePlayerAnimation.instance.CloseClimb();
		
		UNCGamePlayerAnimation.instance.climbJog.weight = 1f;
		UNCGamePlayerAnimation.instance.climbJog.CrossFade();

		UNCGamePlayerAnimation.instance.run.Play();
		// The run cycle starts halfway through instead of at its first frame.
		UNCGamePlayerAnimation.instance.run.time = UNCGamePlayerAnimation.instance.run.length * 0.5f;

		float speedMultiplier = 0f;

		while (clampedParam < 1f)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			if (speedMultiplier < 1f)
			{
				// accelerationTime is a rate, not a duration. A value of 2 reaches full speed
				// after 0.5 seconds.
				speedMultiplier = Mathf.Clamp01(speedMultiplier + Time.deltaTime * accelerationTime);
			
				if (speedMultiplier < 1f)
				{
					// The jog weight is the complement of the speed. At half speed the jog blend
					// is 0.5, and it stops once speed reaches 1.
					UNCGamePlayerAnimation.instance.climbJog.weight = 1f - speedMultiplier;
				}
				else
				{
					UNCGamePlayerAnimation.instance.climbJog.weight = 0f;
					UNCGamePlayerAnimation.instance.climbJog.Stop();
				}
			}
			
			// Speed is scaled by the ramp. For outSpeed 10 on a length-100 spline at multiplier
			// 0.5, progress advances 0.05 per second.
			distanceTravelled += Time.deltaTime * (playerControl.outSpeed * speedMultiplier / spline.Length);
			clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
			
			Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
			Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);
			
			playerControl.playerAnchor.position = splinePos;
			playerControl.playerAnchor.rotation = splineRot;
			
			playerControl.ExitControl(clampedParam);
			
			// target variables are already lerped in the camera, so no need to lerp them here.
			// becaus we lerp it twice we get a freaky movement.
			cameraControl.cameraTargets.position = splinePos;
			cameraControl.cameraTargets.rotation = splineRot;
			
			cameraControl.UpdateCameraPosExit();
			cameraControl.UpdateCameraLookAtExit();

			if (UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.run, (UNCGamePlayerAnimation.instance.run.time % UNCGamePlayerAnimation.instance.run.length)))
			{			
				UNCGameAudioManager.instance.sfxJungleStep.Play();
			}
			
			yield return null;
		}

		UNCScoreManager.instance.BreakCombo();
		
		UNCGamePlayerAnimation.instance.CloseClimb();
	}
}
