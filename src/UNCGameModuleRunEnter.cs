/*
 * Runs the transition into a running segment. It clears any queued player action, plays the
 * sighting audio and reports the visit achievement. It then moves the player along a spline while
 * fading the run animation in, and switches the player to running at the spline's end.
 */
using UnityEngine;
using System.Collections;
using SplineUtilities;

public class UNCGameModuleRunEnter : UNCGameModuleBaseEnter
{	
	[SerializeField]
	private Spline spline;
	
	[SerializeField]
	private UNCGamePlayerRun playerControl;
	
	[SerializeField]
	private UNCCameraControllerRun cameraControl;

	[SerializeField]
	private AchievementBoolTrigger visitAllAchivementTrigger;
	
	public override Coroutine PlayModule()
	{
		return StartCoroutine(RunRoutine());
	}
	
	public override UNCModuleSpawnInfo GetNextPosition()
	{
		return new UNCModuleSpawnInfo(spline.GetPositionOnSpline(1f), Quaternion.identity);
	}
	
	IEnumerator RunRoutine()
	{
		playerControl.ClearQueuedAction();

		UNCGameAudioManager.instance.mercSighting.Play();
		visitAllAchivementTrigger.Report(true);

		float distanceTravelled = 0f;
		float clampedParam = 0f;

		if (!UNCGamePlayerAnimation.instance.run.IsPlaying())
		{
			UNCGamePlayerAnimation.instance.run.Play();
		}

		while (clampedParam < 1f)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			// Weight rises by deltaTime per frame, so a run animation starting at weight 0 reaches
			// full weight after one second.
			if (UNCGamePlayerAnimation.instance.run.weight < 1f)
			{
				UNCGamePlayerAnimation.instance.run.weight = Mathf.Clamp01(UNCGamePlayerAnimation.instance.run.weight + Time.deltaTime);
				Debug.Log("Run weight: " + UNCGamePlayerAnimation.instance.run.weight);
			}

			// Progress advances by runSpeed divided by spline length each second, clamped to stop
			// at 1.
			distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length);
			clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
			
			Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
			Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);
			
			playerControl.playerAnchor.position = splinePos;
			playerControl.playerAnchor.rotation = splineRot;
			
			cameraControl.cameraTargets.position = splinePos;
			cameraControl.cameraTargets.rotation = splineRot;
			
			// EnterControl gets the normalized progress on each frame of the approach.
			playerControl.EnterControl(clampedParam);
			
			cameraControl.UpdateCameraPos();
			cameraControl.UpdateCameraLookAt();
			
			yield return null;
		}

		// Running mode starts only after the spline end is reached.
		playerControl.SetRunning(true);
	}
}
