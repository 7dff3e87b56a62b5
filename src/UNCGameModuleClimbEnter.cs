/*
 * Runs the transition into a climbing segment. It breaks the score combo, plays the sighting audio
 * and reports the visit achievement. It then moves the player along an approach spline at
 * outSpeed, with the camera following. Next it follows a jump spline for the length of the climb
 * intro animation and plays the jump voice after a delay. Finally it snaps the player to
 * nextPosition in the hanging pose, ready for the climb module.
 */
using UnityEngine;
using System.Collections;
using SplineUtilities;

public class UNCGameModuleClimbEnter : UNCGameModuleBaseEnter
{
	[SerializeField]
	private UNCGamePlayerClimb playerControl;
	
	[SerializeField]
	private UNCCameraControllerClimb cameraControl;
	
	[SerializeField]
	private Spline spline;
	
	[SerializeField]
	private Spline jumpSpline;
	
	[SerializeField]
	private Transform nextPosition;

	[SerializeField]
	private AchievementBoolTrigger visitAllAchivementTrigger;

	/// <summary>
	/// Counts down from jumpScreamDelay after each jump starts. playedJumpScream keeps the jump
	/// voice to one play per jump.
	/// </summary>
	private float jumpScreamTimer = 0f;
	private bool playedJumpScream = false;
	
	[SerializeField]
	private float jumpScreamDelay = 0.2f;
		
	public override Coroutine PlayModule()
	{
		return StartCoroutine(ClimbRoutine());
	}
	
	public override UNCModuleSpawnInfo GetNextPosition()
	{
		return new UNCModuleSpawnInfo(nextPosition.position, Quaternion.identity);
	}
	
	IEnumerator ClimbRoutine()
	{
		UNCScoreManager.instance.BreakCombo();

		UNCGameAudioManager.instance.mercSighting.Play();
		visitAllAchivementTrigger.Report(true);

		playerControl.ResetControl();
		
		float distanceTravelled = 0f;
		float clampedParam = 0f;

		UNCGameAudioManager.instance.voClimbIntro.Play();
		
		while (clampedParam < 1f)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			// Speed divided by spline length gives normalized progress per second. For example,
			// outSpeed 10 on a spline of length 50 advances 0.2 per second, finishing in 5
			// seconds.
			distanceTravelled += Time.deltaTime * (playerControl.outSpeed / spline.Length);
			// Clamping makes the parameter reach exactly 1, which ends the loop.
			clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
			
			Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
			Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);
			
			playerControl.playerAnchor.position = splinePos;
			playerControl.playerAnchor.rotation = splineRot;
			
			playerControl.EnterControl(clampedParam);
			
			cameraControl.UpdateCameraPosEnter();
			cameraControl.UpdateCameraLookAtEnter();
			
			// target variables are already lerped in the camera, so no need to lerp them here.
			// becaus we lerp it twice we get a freaky movement.
			cameraControl.cameraTargets.position = splinePos;
			cameraControl.cameraTargets.rotation = splineRot;

			// Taking the run time modulo its length gives the position inside one cycle, which the
			// step manager checks for footfalls.
			if (UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.run, (UNCGamePlayerAnimation.instance.run.time % UNCGamePlayerAnimation.instance.run.length)))
			{		
				UNCGameAudioManager.instance.sfxJungleStep.Play();
			}
			
			yield return null;
		}
		
		// The intro crossfades in, and the hang pose is queued to follow it.
		UNCGamePlayerAnimation.instance.climbIntro.weight = 1f;
		UNCGamePlayerAnimation.instance.climbIntro.CrossFade();
		UNCGamePlayerAnimation.instance.climbHang.CrossFadeQueued();
		
		playedJumpScream = false;
		jumpScreamTimer = jumpScreamDelay;

		// The jump lasts exactly as long as the climb intro clip.
		float jumpTimer = UNCGamePlayerAnimation.instance.climbIntro.length;
		
		while (jumpTimer > 0f)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			if (!playedJumpScream)
			{
				jumpScreamTimer -= Time.deltaTime;

				if (jumpScreamTimer <= 0f)
				{
					playedJumpScream = true;
					UNCGameAudioManager.instance.voClimbIntroJump.Play();
				}
			}

			jumpTimer -= Time.deltaTime;
			// Progress along the jump spline runs from 0 to 1. With a 1.5 s clip, 0.75 s in leaves
			// jumpTimer at 0.75 and gives progress 0.5.
			float jumpProgress = (1f - jumpTimer / UNCGamePlayerAnimation.instance.climbIntro.length);
			
			Vector3 splinePos = jumpSpline.GetPositionOnSpline(jumpProgress);
			Quaternion splineRot = jumpSpline.GetOrientationOnSpline(jumpProgress);
			
			playerControl.playerAnchor.position = splinePos;
			playerControl.playerAnchor.rotation = splineRot;
			
			playerControl.EnterControl(1f);
			
			cameraControl.UpdateCameraPosEnter();
			cameraControl.UpdateCameraLookAtEnter();
			
			yield return null;
		}

		// After the approach loop, clampedParam is 1, so EnterControl receives its final value
		// here.
		playerControl.drakeRoot.localEulerAngles = Vector3.zero;
		playerControl.drakeRoot.position = nextPosition.position;
		playerControl.playerAnchor.position = nextPosition.position;
		playerControl.EnterControl(clampedParam);
		
		playerControl.SetRunning(true);
		
		// Hang is forced to full weight and playing, and intro is stopped, so the climb starts
		// from a settled hanging pose.
		UNCGamePlayerAnimation.instance.climbHang.weight = 1f;
		UNCGamePlayerAnimation.instance.climbHang.Play();

		UNCGamePlayerAnimation.instance.climbIntro.weight = 0f;
		UNCGamePlayerAnimation.instance.climbIntro.Stop();
	}
}
