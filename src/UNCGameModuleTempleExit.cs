/*
 * Plays the temple exit module: the player runs along a temple spline and then a jungle spline,
 * with the camera target following the player's own spline position. The run animation is closed
 * at the end. On start it stops the running state and sets an achievement's progress from the
 * category's current tier. While the player is dying, movement and camera switch to a death mode.
 */
using SplineUtilities;
using System.Collections;
using UnityEngine;

public class UNCGameModuleTempleExit : UNCGameModuleBaseExit
{
    [SerializeField]
    private int achivementOnTier;
    [SerializeField]
    private ProgressAchievement achievement;
    [SerializeField]
    private Spline jungleSpline;
    [SerializeField]
    private Spline templeSpline;

    [SerializeField]
    private UNCGamePlayerTemple playerControl;
    [SerializeField]
    private UNCCameraControllerTemple cameraControl;

    public override Coroutine PlayModule()
    {
        return StartCoroutine(RunRoutine());
    }

    public override UNCGameModuleBase.UNCModuleSpawnInfo GetNextPosition()
    {
        // The next module attaches at the jungle spline's end, unrotated.
        return new UNCModuleSpawnInfo(jungleSpline.GetPositionOnSpline(1), Quaternion.identity);
    }

    private IEnumerator RunRoutine()
    {
        playerControl.SetRunning(false);
        // Progress is the current tier over achivementOnTier in float: tier 2 of 4 gives 0.5. A
        // zero achivementOnTier gives infinity, or NaN at tier 0.
        Debug.Log("Set Achievement to: " + (category.GetCurrentTier() / (float)achivementOnTier));
        achievement.UpdateAchievementProgress(category.GetCurrentTier() / (float)achivementOnTier);

        float distanceTravelled = 0;
        float clampedParam = 0;

        // Each stage waits while the module is inactive, paused or preparing a minigame, and ends
        // at parameter 1.
        while (clampedParam < 1)
        {
            while (!mActive || mPaused || this.prepairingForMinigame)
            {
                yield return null;
            }

            Run(ref distanceTravelled, ref clampedParam, templeSpline);

            yield return null;
        }

        // The inJungle flag is raised only for the second, jungle stage.
        playerControl.inJungle = true;

        distanceTravelled = 0;
        clampedParam = 0;

        while (clampedParam < 1)
        {
            while (!mActive || mPaused || this.prepairingForMinigame)
            {
                yield return null;
            }
            Run(ref distanceTravelled, ref clampedParam, jungleSpline);
            yield return null;
        }

        UNCGamePlayerAnimation.instance.CloseRun();
    }

    /// <summary>
    /// Advances normalized progress by runSpeed / spline.Length per second and hands the parameter
    /// to ExitControl every frame, dying or not.
    /// </summary>
    private void Run(ref float distanceTravelled, ref float clampedParam, Spline spline)
    {
        if (!playerControl.dying)
        {
            distanceTravelled += Time.deltaTime * (playerControl.runSpeed / spline.Length);
            clampedParam = SplineUtils.WrapValue(distanceTravelled, 0, 1, WrapMode.Clamp);
            Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);

            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;

            //camera
            cameraControl.cameraTargets.position = splinePos;
            cameraControl.cameraTargets.rotation = splineRot;
            Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
            // Zeroing x removes pitch, keeping the camera level on sloped stretches.
            cameratRot.x = 0;
            cameraControl.cameraTargets.localEulerAngles = cameratRot;

            playerControl.ExitControl(clampedParam);
            cameraControl.UpdateCameraPos();
            cameraControl.UpdateCameraLookAt();
        }
        else
        {
            // While dying, progress continues at half speed only during the low death animation.
            // The camera target stops following the spline and drifts from the inherited
            // deathCameraOrigo by the death move vector instead.
            if (playerControl.IsPlayingDeathLow())
            {
                distanceTravelled += Time.deltaTime * ((playerControl.runSpeed * 0.5f) / spline.Length);
                clampedParam = SplineUtils.WrapValue(distanceTravelled, 0, 1, WrapMode.Clamp);
            }
            Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
            Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);

            playerControl.playerAnchor.position = splinePos;
            playerControl.playerAnchor.rotation = splineRot;

            playerControl.ExitControl(clampedParam);
            cameraControl.cameraTargets.position += cameraControl.GetDeathCameraMoveVector(!playerControl.IsDeathLow(), deathCameraOrigo);
            cameraControl.cameraTargets.rotation = splineRot;

            Vector3 cameratRot = cameraControl.cameraTargets.localEulerAngles;
            cameratRot.x = 0;
            cameraControl.cameraTargets.localEulerAngles = cameratRot;

            cameraControl.UpdateCameraPos(true);
            cameraControl.UpdateCameraLookAt();
        }
    }
}
