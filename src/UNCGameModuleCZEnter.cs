/*
 * Runs the player along the entry spline of a run section. It reports the achievement trigger,
 * makes sure the run animation plays and fades its weight up, and calls EnterControl with the
 * spline progress each frame. Once the spline end is reached, it switches the player into running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCGameModuleCZEnter : UNCGameModuleBaseEnter 
{
    #region Members
    [SerializeField] Spline spline;
    [SerializeField] UNCGamePlayerRun playerControl;
    [SerializeField] UNCCameraControllerRun cameraControl;
	
	[SerializeField] AchievementBoolTrigger visitAllAchivementTrigger;
	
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
		visitAllAchivementTrigger.Report(true);
        float distanceTravelled = 0;
        float clampedParam = 0f;
		
		
		// The clip is started only if it is not already playing, so a run carried over from
		// earlier keeps going.
		if(!UNCGamePlayerAnimation.instance.run.IsPlaying())
		{
			UNCGamePlayerAnimation.instance.run.Play();
		}
		
        while (clampedParam < 1f)
        {
			while(!mActive || mPaused || prepairingForMinigame)
			{
				yield return null;
			}
			
			// Raises the run weight by deltaTime per frame, so from 0 it reaches full weight after
			// about one second of unpaused play, clamped at 1.
			if(UNCGamePlayerAnimation.instance.run.weight < 1.0f)
			{
				UNCGamePlayerAnimation.instance.run.weight = Mathf.Clamp01(UNCGamePlayerAnimation.instance.run.weight + Time.deltaTime);
				Debug.Log("Run weight: " + UNCGamePlayerAnimation.instance.run.weight);
			}
			
            distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length );
            clampedParam = SplineUtilities.SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);

            Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);

            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;
			
            cameraControl.cameraTargets.position = splinePos;
            cameraControl.cameraTargets.rotation = splineRot;
			
			playerControl.EnterControl(clampedParam);
			
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();
			
			
            yield return null;
        }
		// Running is switched on only after the whole entry spline has been covered.
		playerControl.SetRunning(true);
     
    }
}
