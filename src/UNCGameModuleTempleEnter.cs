/*
 * Plays the temple entrance module in two stages: the player runs along a jungle spline and then a
 * temple spline. For each stage the camera target follows a separate camera spline at the same
 * normalized parameter. Before moving, it clears queued player actions, plays a sighting sound,
 * reports an achievement trigger and starts the run animations. Activating the module spawns its
 * pickups and deactivating it hides them.
 */
using SplineUtilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCGameModuleTempleEnter : UNCGameModuleBaseEnter
{
    [SerializeField]
    private Spline jungleSpline;
    [SerializeField]
    private Spline templeSpline;
    [SerializeField]
    private Spline cameraJungleSpline;
    [SerializeField]
    private Spline cameraTempleSpline;
    [SerializeField]
    private UNCGamePlayerTemple playerControl;
    [SerializeField]
    private UNCCameraControllerTemple cameraControl;
    [SerializeField]
    private AchievementBoolTrigger visitAllAchivementTrigger;
    [SerializeField]
    private UNCPickUpController[] pickUpControllers;


    bool doingActivate = false;


    public override Coroutine PlayModule()
    {
        return StartCoroutine(RunRoutine());
    }

    public override UNCGameModuleBase.UNCModuleSpawnInfo GetNextPosition()
    {
        // The next module is placed at the temple spline's end, unrotated.
        return new UNCModuleSpawnInfo(templeSpline.GetPositionOnSpline(1), Quaternion.identity);
    }

    private IEnumerator RunRoutine()
    {
        playerControl.ClearQueuedAction();

        UNCGameAudioManager.instance.mercSighting.Play();

        visitAllAchivementTrigger.Report(true);

        UNCGamePlayerAnimation.instance.runLeft.Play();
        UNCGamePlayerAnimation.instance.runRight.Play();

        playerControl.SetRunning(true);
        // The flag is set only for the jungle stage and is cleared before the temple stage.
        playerControl.inJungle = true;

        float distanceTravelled = 0;
        float clampedParam = 0;

        // Each stage restarts progress at 0 and ends when the clamped parameter reaches 1;
        // progress pauses while the module is inactive, paused or preparing a minigame.
        while (clampedParam < 1)
        {
            while (!mActive || mPaused || this.prepairingForMinigame)
            {
                yield return null;
            }

            Run(ref distanceTravelled, ref clampedParam, jungleSpline);
            UpdateCamera(cameraJungleSpline, clampedParam);

            yield return null;
        }

        playerControl.inJungle = false;

        distanceTravelled = 0;
        clampedParam = 0;

        while (clampedParam < 1)
        {
            while (!mActive || mPaused || this.prepairingForMinigame)
            {
                yield return null;
            }

            Run(ref distanceTravelled, ref clampedParam, templeSpline);
            UpdateCamera(cameraTempleSpline, clampedParam);


            yield return null;
        }

    }

    /// <summary>
    /// Adds runSpeed / spline.Length per second, so time per stage depends on the spline's length:
    /// a 50-long spline at speed 10 takes 5 seconds. Unlike the temple and exit modules, there is
    /// no death handling here; EnterControl receives the parameter every frame.
    /// </summary>
    private void Run(ref float distanceTravelled, ref float clampedParam, Spline spline)
    {
        distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length);
        clampedParam = SplineUtils.WrapValue(distanceTravelled, 0, 1, WrapMode.Clamp);
        Vector3 playerPos = spline.GetPositionOnSpline(clampedParam);
        Quaternion playerRot = spline.GetOrientationOnSpline(clampedParam);

        playerControl.playerAnchor.position = playerPos;
        playerControl.playerAnchor.rotation = playerRot;

        playerControl.EnterControl(clampedParam);
    }

    /// <summary>
    /// The camera spline is sampled at the player's normalized parameter rather than at a distance,
    /// so both splines finish together whatever their lengths. Pitch is zeroed to keep the view
    /// level.
    /// </summary>
    private void UpdateCamera(Spline spline, float clampedParam)
    {
        Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
        Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);

        cameraControl.cameraTargets.position = splinePos;
        cameraControl.cameraTargets.rotation = splineRot;
        Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
        cameratRot.x = 0;
        cameraControl.cameraTargets.localEulerAngles = cameratRot;

        cameraControl.UpdateCameraPos();
        cameraControl.UpdateCameraLookAt();
    }

    public override void SetActiveState(bool state)
    {
        base.SetActiveState(state);
        OldSetActivePart(state);
    }

    private void OldSetActivePart(bool state)
    {
        if (state)
        {

            foreach (UNCPickUpController item in pickUpControllers)
            {
                item.SpawnPickups(true);
            }

        }
        else
        {

            if (pickUpControllers.Length > 0)
            {
                foreach (UNCPickUpController item in pickUpControllers)
                {
                    item.HidePickups(true);
                }
            }
        }
    }
}
