/*
 * Runs the transition out of a running segment. It mirrors the run module's movement and death
 * handling but drives ExitControl, turns running mode off at the start and closes the run
 * animation at the end. GetSuccessor sends play to the tutorial module until a stored flag marks
 * that tutorial as seen.
 */
using UnityEngine;
using System.Collections;
using SplineUtilities;

public class UNCGameModuleRunExit : UNCGameModuleBaseExit
{	
	[SerializeField]
	private Spline spline;
	
	[SerializeField]
	private UNCGamePlayerRun playerControl;
	
	[SerializeField]
	private UNCCameraControllerRun cameraControl;

    [SerializeField]
    private UNCGameModuleBase czTutorialModule;

	public override Coroutine PlayModule()
	{
		return StartCoroutine(RunRoutine());
	}
	
	public override UNCModuleSpawnInfo GetNextPosition()
	{
		return new UNCModuleSpawnInfo(spline.GetPositionOnSpline(1f), Quaternion.identity);
	}
    
    public override UNCGameModuleBase GetSuccessor()
    {
        // A missing key reads as 0, so unseen. The tutorial's category is opened and this module's
        // category closed before it is returned.
        if (PlayerPrefs.GetInt("UNCTutorial04_Seen", 0) == 0)
        {
            category.CloseCategory();
            czTutorialModule.category.OpenCategory();
            return czTutorialModule;
        }
        else
        {
            return base.GetSuccessor();
        }
    }
	
	IEnumerator RunRoutine()
	{
		float distanceTravelled = 0f;
		float clampedParam = 0f;

		// Running mode is switched off before the exit path begins, and ExitControl drives the
		// player for the rest of the segment.
		playerControl.SetRunning(false);

		while (clampedParam < 1f)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			Vector3 splinePos;
			Quaternion splineRot;	
			
			if (!playerControl.dying)
			{
				distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length);
				clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
                
				splinePos = spline.GetPositionOnSpline(clampedParam);
                splineRot = spline.GetOrientationOnSpline(clampedParam);

                playerControl.playerAnchor.position = splinePos;
				playerControl.playerAnchor.rotation = splineRot;

				cameraControl.cameraTargets.position = splinePos;
				// Stores the last living position as the reference for the death camera drift.
				deathCameraOrigo = splinePos;

                cameraControl.cameraTargets.rotation = splineRot;

                // Pitch is zeroed so the camera target stays level.
                Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
                cameratRot.x = 0;
                cameraControl.cameraTargets.localEulerAngles = cameratRot;

                playerControl.ExitControl(clampedParam);
				
				cameraControl.UpdateCameraPos();
				cameraControl.UpdateCameraLookAt();

			}
			else
			{
                if (playerControl.IsPlayingDeathLow())
				{
					// Only a low death keeps moving, at half runSpeed. For example, runSpeed 20 on
					// a length-100 spline gives 0.1 per second.
					distanceTravelled += Time.deltaTime * ((playerControl.runSpeed * 0.5f) / spline.Length);
					clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
				}

				splinePos = spline.GetPositionOnSpline(clampedParam);
                splineRot = spline.GetOrientationOnSpline(clampedParam);

				playerControl.playerAnchor.position = splinePos;
				playerControl.playerAnchor.rotation = splineRot;
				
				playerControl.ExitControl(clampedParam);
				
				// The death vector is added every frame, so the camera target keeps drifting.
				cameraControl.cameraTargets.position += cameraControl.GetDeathCameraMoveVector(!playerControl.IsDeathLow(), deathCameraOrigo);
                cameraControl.cameraTargets.rotation = splineRot;
                Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
                cameratRot.x = 0;
                cameraControl.cameraTargets.localEulerAngles = cameratRot;

                cameraControl.UpdateCameraPos(true);
				cameraControl.UpdateCameraLookAt();
			}

			yield return null;
		}

		// Runs only once the spline end is reached, including when the player died on the way.
		UNCGamePlayerAnimation.instance.CloseRun();
	}
}
