/*
 * Moves the player along a single spline at run speed while both the left and right run animations
 * play. Each step keeps the camera target level and lets the player act on input. Activating the
 * module spawns its pickups. When the object is active in the hierarchy, this is spread over
 * frames, one pickup controller per frame. A later state change cancels that spread and applies
 * the new state at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCGameModuleCZ : UNCGameModuleBase 
{
    #region Members
    [SerializeField] Spline spline;
    [SerializeField] UNCGamePlayerRun playerControl;
    [SerializeField] UNCCameraControllerRun cameraControl;
	
	#region Pickups
    [SerializeField] UNCPickUpController[] pickUpControllers;
	/// <summary>
	/// Keep track of pickup activation rutine in order to stop it if neeeded...
	/// </summary>
	bool doingActivate = false;	
	#endregion
	
	#endregion

    
    public override Coroutine PlayModule()
    {
        return StartCoroutine(RunRoutine());
    }
    
    public override UNCModuleSpawnInfo GetNextPosition()
	{
		return new UNCModuleSpawnInfo(spline.GetPositionOnSpline(1.0f), Quaternion.identity) ;
	}
	
    IEnumerator RunRoutine()
    {	
        float distanceTravelled = 0;
        float clampedParam = 0f;
		
		
		UNCGamePlayerAnimation.instance.runLeft.Play();
		UNCGamePlayerAnimation.instance.runRight.Play();
		
        while (clampedParam < 1f)
        {
			while(!mActive || mPaused || prepairingForMinigame)
			{
				yield return null;
			}
			
            // Progress per frame is runSpeed over the spline length, clamped so the loop ends at
            // parameter 1.
            distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length );
            clampedParam = SplineUtilities.SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);

            Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);

            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;
			
            cameraControl.cameraTargets.position = splinePos;
            cameraControl.cameraTargets.rotation = splineRot;
			
			Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
			cameratRot.x = 0;
			cameraControl.cameraTargets.localEulerAngles = cameratRot;

			playerControl.ActOnInput(clampedParam);
			
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();
			
            yield return null;
        }          
    }

	#region Helper_Functions
	public override void SetActiveState(bool state)
	{
		base.SetActiveState(state);
		
		// If the activation is running, stop it and apply the state directly
		if(doingActivate)
		{
			// The flag is cleared here because the stopped routine never reaches its own reset;
			// stopping by name matches the string form used to start it.
			doingActivate = false;
			StopCoroutine("SetActiveRoutine");
			OldSetActivePart(state);
		}
		else if(gameObject.activeInHierarchy && state)
		{
			// Coroutines only run on objects active in the hierarchy, so the frame-by-frame path
			// is used only then, and only for activation. Every other case applies the state at
			// once.
			StartCoroutine("SetActiveRoutine", state);
		}
		else
		{
			OldSetActivePart(state);
		}
		
	}
	
	/// <summary>
	/// Applies the pickup state to every controller in one call, passing true where
	/// SetActiveRoutine passes false. Does nothing when there are no controllers.
	/// </summary>
	void OldSetActivePart(bool state)
	{
		if(pickUpControllers.Length > 0)
		{
			if(!state)
			{
				foreach(UNCPickUpController controller in pickUpControllers)
				{
					controller.HidePickups(true);
				}
			}
			else
			{
				foreach(UNCPickUpController controller in pickUpControllers)
				{
					controller.SpawnPickups(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Handles one controller per frame, so n controllers take n frames. doingActivate stays set
	/// for the whole run, so SetActiveState can tell the routine is still in progress.
	/// </summary>
	IEnumerator SetActiveRoutine(bool state)
	{
		doingActivate = true;
		if(pickUpControllers.Length > 0)
		{
			if(!state)
			{
				foreach(UNCPickUpController pickupController in pickUpControllers)
				{
					pickupController.HidePickups(false);
					yield return null;
				}
			}
			else
			{
				foreach(UNCPickUpController pickupController in pickUpControllers)
				{
					pickupController.SpawnPickups(false);
					yield return null;
				}
			}
		}
		doingActivate = false;
	}
	#endregion
}
