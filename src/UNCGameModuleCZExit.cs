/*
 * Leaves a run section: running is switched off before the first step, and the player is then
 * moved along the spline with ExitControl given the progress each frame. The run animation is
 * closed once the end is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCGameModuleCZExit : UNCGameModuleBaseExit 
{
    #region Members
    [SerializeField] Spline spline;
    [SerializeField] UNCGamePlayerRun playerControl;
    [SerializeField] UNCCameraControllerRun cameraControl;
	
    #endregion
    public override Coroutine PlayModule()
    {
        return StartCoroutine(RunRoutine());
    }
    
    public override UNCModuleSpawnInfo GetNextPosition()
	{
		return new UNCModuleSpawnInfo(spline.GetPositionOnSpline(1.0f), Quaternion.identity) ;
	}
	
	
	/// <summary>
	/// Only defers to the base class's choice of successor.
	/// </summary>
	public override UNCGameModuleBase GetSuccessor()
	{
		return base.GetSuccessor();
	}
    IEnumerator RunRoutine()
    {	
        float distanceTravelled = 0;
        float clampedParam = 0f;
		
		playerControl.SetRunning(false);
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
			
			playerControl.ExitControl(clampedParam);
			
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();
			
			
            yield return null;
        }   
		
		// CloseRun is called only after parameter 1 has been reached.
		UNCGamePlayerAnimation.instance.CloseRun();
    }
}
