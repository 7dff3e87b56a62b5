/*
 * Drives the player through one balance minigame as a coroutine with three spline phases: a run-in
 * along enterSpline, the balance walk along balanceSpline and a run-out along exitSpline. Each
 * frame it advances a normalized parameter and places the player anchor and camera target on the
 * current spline. It then hands the frame to the player's method for that phase. The wind zone is
 * updated only during the balance phase. PlaceModule must run before PlayModule, because it picks
 * the tier and sets blowZone. SetActiveState claims and releases the shared river ambience, and
 * GetSuccessor picks an inactive module to follow and swaps which category is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCBalanceModuleCombined : UNCGameModuleBaseEnter 
{
	
    #region Members
    [SerializeField] UNCGamePlayerBalance playerControl;
    [SerializeField] UNCCameraControllerBalance cameraControl;
	
	[SerializeField] AchievementBoolTrigger visitAllAchivementTrigger;
	
	#region Sounds
	/// <summary>
	/// Extra sounds
	/// </summary>
	[SerializeField] Transform RiverSoundPosition;
	BaseSFX riverSound;
	#endregion
	
	#region Splines
	[SerializeField] Spline enterSpline;
    [SerializeField] Spline balanceSpline;
	public UNCBalanceBlowZone blowZone;
	[SerializeField] Spline exitSpline;
	#endregion
	#endregion

	/// <summary>
	/// Candidates for the next module; GetSuccessor skips any whose isActive is set.
	/// </summary>
	public UNCGameModuleBase[] possibleSuccessors;
	
	#region Events
    public override Coroutine PlayModule()
    {
        return StartCoroutine(BalanceRoutine());
    }
	#endregion
	
	/// <summary>
	/// The next module spawns at the very end of the exit spline (parameter 1), with no rotation.
	/// </summary>
	public override UNCModuleSpawnInfo GetNextPosition()
	{
		return new UNCModuleSpawnInfo(exitSpline.GetPositionOnSpline(1.0f), Quaternion.identity);
	}
	
	#region Routines
    IEnumerator BalanceRoutine()
    {
		UNCScoreManager.instance.BreakCombo();
		
		// Sound to play when player comes on merz monkey minigame
		UNCGameAudioManager.instance.mercSighting.Play();
		
		visitAllAchivementTrigger.Report(true);
		
		// Progress is kept as a fraction of the current spline's length and is reset to 0 before
		// each of the three phases.
		float distanceTravelled = 0;
        float clampedParam = 0f;
		
		playerControl.SetUpPlayer();
		
		
		while (clampedParam < 1f)
        {
			// Holds the routine here without advancing progress while the module is inactive,
			// paused or preparing a minigame.
			while(!mActive || mPaused || prepairingForMinigame)
			{
				yield return null;
			}
			
            // Speed divided by spline length gives the fraction covered per second. For example,
            // runSpeedInOut 5 on a 20-unit spline at deltaTime 0.02 adds 0.005, so the phase takes
            // about 200 frames.
            distanceTravelled += Time.deltaTime * (playerControl.runSpeedInOut / enterSpline.Length );
            // Clamping to 0..1 makes the last step land exactly on the spline end, which ends the
            // loop.
            clampedParam = SplineUtilities.SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);

            Vector3 splinePos = enterSpline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = enterSpline.GetOrientationOnSpline(clampedParam);

            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;
			
            cameraControl.cameraTargets.position = splinePos;
            cameraControl.cameraTargets.rotation = splineRot;
			
			// Zeroing the x angle removes the spline's pitch, so the camera target stays level on
			// slopes.
			Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
			cameratRot.x = 0;
			cameraControl.cameraTargets.localEulerAngles = cameratRot;

			playerControl.EnterControl(clampedParam);
			
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();

			// The run clip's time modulo its length gives the position within the current loop,
			// which the step manager checks for a footstep.
			if(UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.run, (UNCGamePlayerAnimation.instance.run.time % UNCGamePlayerAnimation.instance.run.length) ))
			{
				UNCGameAudioManager.instance.sfxJungleStep.Play();
			}
            yield return null;
        }

        // Change Animation
        playerControl.StartBalance();
		playerControl.SetRunning(true);
		distanceTravelled = 0f;
        clampedParam = 0f;
        UNCGamePlayerAnimation.instance.balance.CrossFade();
        while (clampedParam < 1f)
        {
			while(!mActive || mPaused || prepairingForMinigame)
			{
				yield return null;
			}
			
			// While the player is dying, progress stays frozen: input handling still runs at the
			// same parameter, and the camera target drifts by the death move vector measured from
			// deathCameraOrigo.
			while(playerControl.GetDying())	// If dying, don't use the input and keep the other positions updated (same as for enter new level )
			{
				playerControl.ActOnInput(clampedParam);
				
				cameraControl.cameraTargets.position += cameraControl.GetDeathCameraMoveVector(false, deathCameraOrigo);
				cameraControl.cameraTargets.rotation = balanceSpline.GetOrientationOnSpline(clampedParam);
				
				Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
				cameratRot.x = 0;
				cameraControl.cameraTargets.localEulerAngles = cameratRot;
				cameraControl.UpdateCameraPos(true);
				cameraControl.UpdateCameraLookAt();
				
				yield return null;
			}
			
			// The wind zone is updated once per frame, only in this phase and only after any death
			// sequence has ended.
			blowZone.UpdateBlowZone();
			
            // Unlike the run-in and run-out, the balance speed comes from GetSpeed, so it can
            // change during the walk.
            distanceTravelled += Time.deltaTime * (playerControl.GetSpeed() / balanceSpline.Length );
            clampedParam = SplineUtilities.SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);

            Vector3 splinePos = balanceSpline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = balanceSpline.GetOrientationOnSpline(clampedParam);
			
			// Records the latest balance-spline position as the origin the death camera moves
			// from.
			deathCameraOrigo = splinePos;
            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;
			
            playerControl.ActOnInput(clampedParam);
			
            cameraControl.cameraTargets.position = splinePos;
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();
			
			if(UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.balance, (UNCGamePlayerAnimation.instance.balance.time % UNCGamePlayerAnimation.instance.balance.length) ))
			{
				UNCGameAudioManager.instance.sfxBalanceStep.Play();
			}
            yield return null;
        }
		
		// EvaluateRun is called once, after the whole balance spline has been walked.
		playerControl.EvaluateRun();
		
		distanceTravelled = 0;
        clampedParam = 0;
		playerControl.SetRunning(false);
		playerControl.StopBalance();
		while (clampedParam < 1f)
        {
			while(!mActive || mPaused || prepairingForMinigame)
			{
				yield return null;
			}
			
            distanceTravelled += Time.deltaTime * (playerControl.runSpeedInOut / exitSpline.Length );
            clampedParam = SplineUtilities.SplineUtils.WrapValue(distanceTravelled, 0f, 1f, WrapMode.Clamp);

            Vector3 splinePos = exitSpline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = exitSpline.GetOrientationOnSpline(clampedParam);

            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;
			
            cameraControl.cameraTargets.position = splinePos;
            cameraControl.cameraTargets.rotation = splineRot;

			// When ExitControl returns non-zero, the routine yields once here, so the camera
			// update and footstep check for this step happen on the next frame.
			if(playerControl.ExitControl(clampedParam) != 0)
			{
				yield return null;
			}
			
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();
			
			if(UNCGamePlayerStepManager.instance.CheckStep(UNCGamePlayerStepManager.movements.run, (UNCGamePlayerAnimation.instance.run.time % UNCGamePlayerAnimation.instance.run.length) ))
			{
				UNCGameAudioManager.instance.sfxJungleStep.Play();
			}
            yield return null;
        }

        // Change Animation
		UNCGamePlayerAnimation.instance.CloseBalance();
		
    }
    #endregion

	public override UNCGameModuleBase PlaceModule(UNCModuleSpawnInfo spawnPosition)
	{		
		// The tier comes from the UNCBalanceCategory on this module's category. Its blow zone is
		// set up and the player control configured before the base placement runs.
		UNCBalanceModuleTier tier = category.GetComponent<UNCBalanceCategory>().GetTier();
		blowZone = tier.GetBlowZone();
		blowZone.SetupBlowZone();
		tier.SetUpPlayerControl();
		
		UNCGameModuleBase placedModule = base.PlaceModule(spawnPosition);
		
		// Update Sound Position
		if(riverSound != null)
		{
			// riverSound is set only while the module is active, so the ambience is moved to
			// RiverSoundPosition only when this module holds it.
			riverSound.transform.localPosition = RiverSoundPosition.position;
		}
		return placedModule;
	}
	
	#region Helper_Functions
	
	public override void SetActiveState(bool state)
	{
		base.SetActiveState(state);
		
		if(state)
		{				
			// Takes the shared river ambience from the audio manager and plays it. The false
			// branch stops it, moves it to zero local position and releases it.
			riverSound = UNCGameAudioManager.instance.ambRiver;
			riverSound.Play();
		}
		else if(riverSound != null)
		{
			riverSound.Stop();
			riverSound.transform.localPosition = Vector3.zero;	// Placed back on category
			riverSound = null;
		}
	}
	
	public override UNCGameModuleBase GetSuccessor()
	{
		// Starts at a random index and steps forward, wrapping to 0, until it finds an inactive
		// candidate; passes limits the search to one lap. For example, with 3 candidates, a start
		// of 2 and candidates 2 and 0 active, it checks 2, then 0, and stops at 1.
		int rand = UnityEngine.Random.Range(0, possibleSuccessors.Length);
		int passes = possibleSuccessors.Length;
		while(possibleSuccessors[rand].isActive && passes > 0)
		{
			rand++;
			passes--;
			if(rand >= possibleSuccessors.Length)
			{
				rand = 0;
			}
		}

		// When every candidate is active, the search runs out of passes, logs an error and still
		// returns the candidate it stopped on.
		if(passes <= 0 )
		{
			Debug.LogError("No Free Modules in " + name);
		}
		
		
		// Closes this module's category and opens the chosen successor's before returning it.
		category.CloseCategory();
		possibleSuccessors[rand].category.OpenCategory();
		
		return possibleSuccessors[rand];
	}
	#endregion
}
