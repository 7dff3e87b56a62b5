/*
 * Runs a temple module: a coroutine moves the player and camera target along a spline at run
 * speed, while Update drives piston traps placed at spawn points. SetupPistonTraps only stores
 * parameters and raises a flag; the traps are spawned and chosen on the next active Update. That
 * setup uses a singleton, shared across modules, holding the last chosen trap position and a
 * five-slot queue of pending coins. Chosen traps are closed one at a time as the player comes
 * within range, then updated every frame until they report done. Deactivation resets and despawns
 * the traps, spread over frames when the object is active.
 */
using SplineUtilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UNCGameModuleTemple : UNCGameModuleBase
{
    #region Member_Fields
    [SerializeField]
    private Spline spline;
    [SerializeField]
    private UNCGamePlayerTemple playerControl;
    [SerializeField]
    private UNCCameraControllerTemple cameraControl;
    [SerializeField]
    private UNCTemplePistonTrapSpawn[] pistonTrapSpawns;
    /// <summary>
    /// Parallel to pistonTrapSpawns: slot i holds the trap spawned at spawn i, or null before the
    /// first late setup.
    /// </summary>
    private UNCTemplePistonTrap[] pistonTraps;

    /// <summary>
    /// Traps that have been closed and are still animating; the list is created by the first
    /// SetupPistonTraps call, which must come before the first active Update.
    /// </summary>
    private List<UNCTemplePistonTrap> activeTraps;

    private float trapActivationRange;

    /// <summary>
    /// Set by SetupPistonTraps so that spawning happens on the next active Update instead of
    /// immediately.
    /// </summary>
    private bool waitingToSetup = false;

    private int minFreeSpaces;
    private int maxFreeSpaces;
    private float minDistanceTraps;
    private float activationRange;

    /// <summary>
    /// Index of the next in-use trap waiting to close, or pistonTraps.Length when none remain.
    /// </summary>
    private int nextTrapIndex = -1;

    private Vector3 nextTrapPosition = Vector3.zero;
    #endregion
    #region Member_Methods
    protected override void MyAwake()
    {
        base.MyAwake();
        pistonTraps = new UNCTemplePistonTrap[pistonTrapSpawns.Length];
    }

    // Update is called once per frame
    void Update()
    {
        if (this.isActive)
        {
            UpdatePistonTraps();
        }
    }
    public override Coroutine PlayModule()
    {
        return StartCoroutine(RunRoutine());
    }
    public override UNCGameModuleBase.UNCModuleSpawnInfo GetNextPosition()
    {
        return new UNCModuleSpawnInfo(spline.GetPositionOnSpline(1), Quaternion.identity);
    }

    /// <summary>
    /// Progress is normalized: each frame adds runSpeed / spline.Length times the frame time, so
    /// with a length of 100 and a run speed of 10 the spline takes 10 seconds. The loop ends once
    /// the clamped parameter reaches 1.
    /// </summary>
    private IEnumerator RunRoutine()
    {
        float distanceTravelled = 0;
        float clampedParam = 0;

        UNCGamePlayerAnimation.instance.runLeft.Play();
        UNCGamePlayerAnimation.instance.runRight.Play();

        while (clampedParam < 1)
        {
            // Holds progress while the module is inactive, paused or preparing a minigame.
            while (!mActive || mPaused || this.prepairingForMinigame)
            {
                yield return null;
            }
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
                // Keeps the camera target's yaw and roll but drops its pitch, so slopes along the
                // spline do not tilt the camera.
                cameratRot.x = 0;
                cameraControl.cameraTargets.localEulerAngles = cameratRot;

                // Recorded on each living frame as the origin the death camera drifts from.
                deathCameraOrigo = splinePos;


                playerControl.ActOnInput(clampedParam);
                cameraControl.UpdateCameraPos();
                cameraControl.UpdateCameraLookAt();
            }
            else
            {
                // While dying, the player moves on only during the low death animation, at half
                // speed. The camera target drifts by the death move vector instead of following
                // the spline.
                if (playerControl.IsPlayingDeathLow())
                {
                    distanceTravelled += Time.deltaTime * ((playerControl.runSpeed * 0.5f) / spline.Length);
                    clampedParam = SplineUtils.WrapValue(distanceTravelled, 0, 1, WrapMode.Clamp);
                }
                Vector3 splinePos = spline.GetPositionOnSpline(clampedParam);
                Quaternion splineRot = spline.GetOrientationOnSpline(clampedParam);

                playerControl.playerAnchor.position = splinePos;
                playerControl.playerAnchor.rotation = splineRot;

                playerControl.ActOnInput(clampedParam);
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

    bool doingActivate = false;

    public override void SetActiveState(bool state)
    {
        base.SetActiveState(state);

        // If a deactivation routine is flagged as running, the teardown is done synchronously
        // instead of starting another routine.
        if (doingActivate)
        {
            doingActivate = false;
            StopCoroutine("SetActiveRoutine");
            OldSetActivePart(state);
        }
        else
        {
            // Unity cannot start a coroutine on an inactive GameObject, so the synchronous path is
            // used in that case.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(SetActiveRoutine(state));
            }
            else
            {
                OldSetActivePart(state);
            }
        }



    }


    private void OldSetActivePart(bool state)
    {
        // Activation needs no work here; traps are prepared through SetupPistonTraps.
        if (state)
        {
        }
        else
        {
            if (pistonTrapSpawns.Length > 0)
            {
                for (int i = 0; i < pistonTrapSpawns.Length; i++)
                {
                    // Traps stay null until the first late setup has spawned them.
                    if (pistonTraps[i] != null)
                    {
                        pistonTraps[i].ResetTrap();
                        pistonTraps[i].HideCoin();
                    }

                    if (pistonTrapSpawns[i].spawned != null)
                    {
                        pistonTrapSpawns[i].Despawn();
                    }
                }
            }


        }
    }

    /// <summary>
    /// Performs the same teardown as OldSetActivePart, handling one spawn point per frame.
    /// </summary>
    private IEnumerator SetActiveRoutine(bool state)
    {

        doingActivate = true;

        if (state)
        {
        }
        else
        {
            if (pistonTrapSpawns.Length > 0)
            {
                for (int i = 0; i < pistonTrapSpawns.Length; i++)
                {
                    if (pistonTraps[i] != null)
                    {
                        pistonTraps[i].ResetTrap();
                        pistonTraps[i].HideCoin();
                    }

                    if (pistonTrapSpawns[i].spawned != null)
                    {
                        pistonTrapSpawns[i].Despawn();
                    }
                    yield return null;
                }
            }


        }

        doingActivate = false;
    }


    /// <summary>
    /// Only records the parameters and empties the active traps; maxFreeSpaces is exclusive when
    /// the free-space count is drawn later.
    /// </summary>
    public void SetupPistonTraps(int minFreeSpaces, int maxFreeSpaces, float minDistanceTraps, float activationRange)
    {
        this.minFreeSpaces = minFreeSpaces;
        this.maxFreeSpaces = maxFreeSpaces;
        this.minDistanceTraps = minDistanceTraps;
        this.activationRange = activationRange;

        if (activeTraps == null)
        {
            activeTraps = new List<UNCTemplePistonTrap>();
        }
        else
        {
            activeTraps.Clear();
        }

        waitingToSetup = true;
    }

    /// <summary>
    /// Walks the traps in spawn-point order, which NamePistonTraps sorts by z. A trap is chosen
    /// when it can be chosen and lies at least minDistanceTraps from the last chosen trap, which
    /// may belong to an earlier module. Every other trap is disabled and feeds the coin queue
    /// instead.
    /// </summary>
    private void SetupPistonTrapsLate()
    {
        trapActivationRange = activationRange;

        // Allows at most one cz in place of a coin per setup call.
        bool czPlaced = false;

        for (int i = 0; i < pistonTrapSpawns.Length; i++)
        {
            pistonTraps[i] = pistonTrapSpawns[i].Spawn();
        }

        foreach (var item in pistonTraps)
        {
            if (item.canBeChosen && Vector3.Distance(item.transform.position, UNCTemplePistonShared.instance.previousTrapPosition) >= minDistanceTraps)
            {
                item.coin.Hide();
                item.cz.Hide();

                // A chosen trap flushes all five queued traps, hiding their coins so they are
                // never shown, and makes the next five unchosen traps skip queueing.
                if (UNCTemplePistonShared.instance.trapCoinInQueue0 != null)
                {
                    UNCTemplePistonShared.instance.trapCoinInQueue0.coin.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue0.cz.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue0 = null;
                }
                if (UNCTemplePistonShared.instance.trapCoinInQueue1 != null)
                {
                    UNCTemplePistonShared.instance.trapCoinInQueue1.coin.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue1.cz.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue1 = null;
                }
                if (UNCTemplePistonShared.instance.trapCoinInQueue2 != null)
                {
                    UNCTemplePistonShared.instance.trapCoinInQueue2.coin.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue2.cz.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue2 = null;
                }
                if (UNCTemplePistonShared.instance.trapCoinInQueue3 != null)
                {
                    UNCTemplePistonShared.instance.trapCoinInQueue3.coin.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue3.cz.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue3 = null;
                }
                if (UNCTemplePistonShared.instance.trapCoinInQueue4 != null)
                {
                    UNCTemplePistonShared.instance.trapCoinInQueue4.coin.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue4.cz.Hide();
                    UNCTemplePistonShared.instance.trapCoinInQueue4 = null;
                }

            
                UNCTemplePistonShared.instance.coinsToSkip = 5;

                item.ResetTrap();
                // The int overload excludes the maximum, so minFreeSpaces 1 and maxFreeSpaces 3
                // yield 1 or 2.
                item.SetupTrap(Random.Range(minFreeSpaces, maxFreeSpaces));
                UNCTemplePistonShared.instance.previousTrapPosition = item.transform.position;

                item.inUse = true;
                // Picks the lane for the coins that follow: -2 with chance 0.33, otherwise 0 or 2
                // with about 0.335 each.
                UNCTemplePistonShared.instance.coinOffset.x = (Random.value < 0.33f) ? -2 : (Random.value < 0.5f) ? 0 : 2;

                item.trapObject.SetActive(true);
            }
            else
            {
                item.trapObject.SetActive(false);
                item.ResetTrap();

                item.inUse = false;

                // The head of the queue is shown at the current coinOffset, either as a cz with
                // chance CZSpawnChance or as a coin, and is handed to the matching tracker.
                if (UNCTemplePistonShared.instance.trapCoinInQueue0 != null)
                {
                    if (!czPlaced && Random.value < currentTier.CZSpawnChance)
                    {
                        czPlaced = true;
                        UNCGamePickUpTrackerManager.instance.czInRowTracker.Enqueue(UNCTemplePistonShared.instance.trapCoinInQueue0.cz);
                        UNCTemplePistonShared.instance.trapCoinInQueue0.cz.transform.localPosition = UNCTemplePistonShared.instance.coinOffset;
                        UNCTemplePistonShared.instance.trapCoinInQueue0.cz.Show();
                        UNCTemplePistonShared.instance.trapCoinInQueue0 = null;
                    }
                    else
                    {
                        UNCGamePickUpTrackerManager.instance.coinsInRowTracker.Enqueue(UNCTemplePistonShared.instance.trapCoinInQueue0.coin);
                        UNCTemplePistonShared.instance.trapCoinInQueue0.coin.transform.localPosition = UNCTemplePistonShared.instance.coinOffset;
                        UNCTemplePistonShared.instance.trapCoinInQueue0.coin.Show();
                        UNCTemplePistonShared.instance.trapCoinInQueue0 = null;
                    }
                }
                // Shifts the queue one slot toward the head. A trap entering the tail is shown
                // while the fifth unchosen trap after it is processed, unless a chosen trap
                // flushes it first.
                UNCTemplePistonShared.instance.trapCoinInQueue0 = UNCTemplePistonShared.instance.trapCoinInQueue1;
                UNCTemplePistonShared.instance.trapCoinInQueue1 = UNCTemplePistonShared.instance.trapCoinInQueue2;
                UNCTemplePistonShared.instance.trapCoinInQueue2 = UNCTemplePistonShared.instance.trapCoinInQueue3;
                UNCTemplePistonShared.instance.trapCoinInQueue3 = UNCTemplePistonShared.instance.trapCoinInQueue4;


                // Right after a chosen trap, the next five unchosen traps add no coin to the
                // queue.
                if (UNCTemplePistonShared.instance.coinsToSkip > 0)
                {
                    UNCTemplePistonShared.instance.coinsToSkip--;
                    UNCTemplePistonShared.instance.trapCoinInQueue4 = null;
                }
                else
                {
                    UNCTemplePistonShared.instance.trapCoinInQueue4 = item;
                }
                // Hidden for now; the coin appears only when this trap reaches the head of the
                // queue.
                item.coin.Hide();
                item.cz.Hide();
            }
        }

        // Passing -1 starts the scan at index 0; with no chosen trap the result is
        // pistonTraps.Length.
        nextTrapIndex = NextActivePistonTrap(-1);

        if (nextTrapIndex < pistonTraps.Length)
        {
            nextTrapPosition = pistonTraps[nextTrapIndex].transform.position;
        }

        waitingToSetup = false;
    }

    private void UpdatePistonTraps()
    {
        if (waitingToSetup)
        {
            SetupPistonTrapsLate();
        }

        // Activates at most one trap per frame, once the player is within trapActivationRange of
        // it.
        if (nextTrapIndex < pistonTraps.Length)
        {
            nextTrapPosition = pistonTraps[nextTrapIndex].transform.position;


            if (Vector3.Distance(nextTrapPosition, playerControl.transform.position) <= trapActivationRange)
            {
                activeTraps.Add(pistonTraps[nextTrapIndex]);
                pistonTraps[nextTrapIndex].CloseTrap();

                nextTrapIndex = NextActivePistonTrap(nextTrapIndex);

                if (nextTrapIndex < pistonTraps.Length)
                {
                    nextTrapPosition = (pistonTraps[nextTrapIndex]).transform.position;
                }

            }
        }

        if (activeTraps.Count > 0)
        {
            // Iterates over a copy because finished traps are removed from activeTraps inside the
            // loop.
            List<UNCTemplePistonTrap> temp = new List<UNCTemplePistonTrap>();
            temp.AddRange(activeTraps.ToArray());

            foreach (UNCTemplePistonTrap item in temp)
            {
                // When UpdatePistons returns true, the trap is dropped from further updates.
                if (item.UpdatePistons())
                {
                    activeTraps.Remove(item);
                }
            }

        }

    }

    /// <summary>
    /// Returns the first in-use index after currentIndex, or pistonTraps.Length if there is none.
    /// With only trap 3 in use, -1 gives 3 and 3 gives the length.
    /// </summary>
    private int NextActivePistonTrap(int currentIndex)
    {
        currentIndex += 1;

        for (; currentIndex < pistonTraps.Length; currentIndex++)
        {
            if (pistonTraps[currentIndex].inUse)
            {
                break;
            }
        }
        return currentIndex;

    }


    /// <summary>
    /// Editor context-menu action: gathers the child spawn points, sorts them by world z ascending
    /// and renames them in that order.
    /// </summary>
    [ContextMenu("Find and name PistonTraps")]
    private void FindAndNamePistonTraps()
    {
        FindPistonTraps();
        NamePistonTraps();
    }

    private void FindPistonTraps()
    {
        pistonTrapSpawns = GetComponentsInChildren<UNCTemplePistonTrapSpawn>();
    }

    private void NamePistonTraps()
    {
        for (int i = 0; i < pistonTrapSpawns.Length; i++)
        {
            float foundZ = pistonTrapSpawns[i].transform.position.z;
            int index = -1;
            // Selection sort: finds the spawn with the smallest z from i onward and swaps it into
            // slot i.
            for (int j = i; j < pistonTrapSpawns.Length; j++)
            {

                if (pistonTrapSpawns[j].transform.position.z < foundZ)
                {
                    foundZ = pistonTrapSpawns[j].transform.position.z;
                    index = j;
                }
            }

            if (index != -1)
            {
                var temp = pistonTrapSpawns[i];
                pistonTrapSpawns[i] = pistonTrapSpawns[index];
                pistonTrapSpawns[index] = temp;
            }
        }

        for (int i = 0; i < pistonTrapSpawns.Length; i++)
        {
            // The custom format makes index 3 read PistonTrapSpawn_03.
            pistonTrapSpawns[i].name = "PistonTrapSpawn" + (i.ToString("_00"));
        }
    }
    #endregion
}
