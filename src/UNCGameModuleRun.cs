/*
 * Runs a running segment. The player moves along a spline at runSpeed and the camera follows with
 * its pitch removed. Once the player is dying, movement continues at half speed only while the low
 * death animation plays. The camera then drifts by the death move vector, relative to the last
 * position recorded while alive. Activation sets up the obstacle set with the current tier's spawn
 * chance, deactivation hides pickups and obstacles, and placement moves the obstacle set to the
 * module's position.
 */
using UnityEngine;
using System.Collections;
using SplineUtilities;

public class UNCGameModuleRun : UNCGameModuleBase
{
    public enum obstacleSetsTypes { normal, turn};
    public UNCRunObstacleSet obstacleset;
    public obstacleSetsTypes obstacleSetType = obstacleSetsTypes.normal;

	[SerializeField]
	private Spline spline;
	
	[SerializeField]
	private UNCGamePlayerRun playerControl;
	
	[SerializeField]
	private UNCCameraControllerRun cameraControl;
	
	[SerializeField]
	private UNCPickUpController[] pickUpControllers;
	
    private bool doingActivate = false;
    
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
		float distanceTravelled = 0f;
		float clampedParam = 0f;
		
		// Both side-run animations are started so they are available for ActOnInput to blend.
		UNCGamePlayerAnimation.instance.runLeft.Play();
		UNCGamePlayerAnimation.instance.runRight.Play();

		while (clampedParam < 1f)
		{
			// Prepare for the minigame
			while (!mActive || mPaused || prepairingForMinigame) { yield return null; }

			Vector3 splinePos;
			Quaternion splineRot;
		
			if (!playerControl.dying)
			{
				// runSpeed over spline length gives normalized progress per second. For example,
				// 20 on a length-100 spline advances 0.2 per second.
				distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length);
				clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
				
				splinePos = spline.GetPositionOnSpline(clampedParam);
				splineRot = spline.GetOrientationOnSpline(clampedParam);
				
				playerControl.playerAnchor.position = splinePos;
				playerControl.playerAnchor.rotation = splineRot;

				cameraControl.cameraTargets.position = splinePos;
				// Records the last living position, which the death camera movement uses as its
				// reference.
				deathCameraOrigo = splinePos;

				cameraControl.cameraTargets.rotation = splineRot;
				// Only pitch is zeroed, so the camera target follows the spline's heading but
				// stays level.
				Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
				cameratRot.x = 0;
				cameraControl.cameraTargets.localEulerAngles = cameratRot;

				playerControl.ActOnInput(clampedParam);
				
				cameraControl.UpdateCameraPos();
				cameraControl.UpdateCameraLookAt();
			}
			else
			{
				// During a low death the player keeps sliding at half speed; in any other death,
				// progress stops. With the figures above, that is 0.1 per second.
				if (playerControl.IsPlayingDeathLow())
				{
					distanceTravelled += Time.deltaTime * ((playerControl.runSpeed * 0.5f) / spline.Length);
					clampedParam = SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);
				}

				splinePos = spline.GetPositionOnSpline(clampedParam);
				splineRot = spline.GetOrientationOnSpline(clampedParam);
				
				playerControl.playerAnchor.position = splinePos;
				playerControl.playerAnchor.rotation = splineRot;

				playerControl.ActOnInput(clampedParam);

				// The death move vector is added every frame, so the camera target keeps drifting
				// away from where it was.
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
	}
	

    public override void SetActiveState(bool state)
    {
        base.SetActiveState(state);

        // The base class runs first, then the obstacle and pickup handling.
        OldSetActive(state);
    }

    private void OldSetActive(bool state)
    {
        if (obstacleset != null)
        {
            // The obstacle set's flag mirrors the module's active state in both directions.
            obstacleset.isActive = state;
        }
        
        if (state)
        {
            if (obstacleset != null)
            {
                // Obstacles are laid out on each activation using the current tier's spawn chance.
                obstacleset.SetUpSet(currentTier.CZSpawnChance);
            }
        }
        else
        {
            if (pickUpControllers.Length > 0)
            {
                foreach (UNCPickUpController p in pickUpControllers)
                {
                    p.HidePickups(true);
                }
            }

            if (obstacleset != null)
            {
                obstacleset.HideSet(true);
            }
        }
    }

    public override UNCGameModuleBase PlaceModule(UNCModuleSpawnInfo spawnPosition)
    {
        // The base result is discarded, and this module is always returned.
        base.PlaceModule(spawnPosition);

        if (obstacleset != null)
        {
            // Keeps the obstacle set aligned with the module after it moves.
            obstacleset.transform.position = transform.position;
        }
        return this;
    }
}
