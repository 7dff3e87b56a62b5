/*
 * Tracks lap progress over an ordered checkpoint array. Only the expected next checkpoint advances
 * progress, adds time and moves the respawn point, while entering any other checkpoint may send
 * Kill upward. Passing the last checkpoint wraps back to zero, counts a lap and raises
 * onLapFinished. Game start resets progress; a starting minigame turns kills off and credits the
 * next checkpoint.
 */
using UnityEngine;

public class LBPKCheckpointManager : MonoBehaviour
{
    public delegate void LapHandler(int currentLap);

    public static event LapHandler onLapFinished;

    [System.Serializable]
    public class LapInfo
    {
        /// <summary>
        /// Seconds added for a completed lap and for each checkpoint within a lap.
        /// </summary>
        public float timePerLap = 15f;
        public float timePerCheckpoint = 5f;
    }

    public LBPKCheckpoint[] checkpoints;
    public LBPKPlayerCheckpointHandler playerCheckpointHandler;

    /// <summary>
    /// Indexed by completed laps; laps beyond the array reuse its last entry.
    /// </summary>
    public LapInfo[] lapInfo;

    private int nextCheckpoint;
    private int completedLaps;
    /// <summary>
    /// Set in Initialize and cleared when a minigame starts; game start does not restore it.
    /// </summary>
    private bool checkpointsCanKill;

    void Awake()
    {
        completedLaps = 0;

        // Gives each checkpoint its array position, which is the order they must be passed in.
        for (int i = 0; i < checkpoints.Length; i++)
        {
            checkpoints[i].Initialize(this, i);
        }

        LBPKGame.onInitialize += Initialize;
        LBPKGame.onDeinitialize += Deinitialize;
    }

    void OnDestroy()
    {
        LBPKGame.onInitialize -= Initialize;
        LBPKGame.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    void Initialize()
    {
        checkpointsCanKill = true;
        LBPKGame.onGameStart += ResetProgress;
        LBPKGameManager.onMinigameStarting += MiniGameStarting;
    }

    void Deinitialize()
    {
        LBPKGame.onGameStart -= ResetProgress;
        LBPKGameManager.onMinigameStarting -= MiniGameStarting;
    }

    /// <summary>
    /// Kills are turned off before the next checkpoint is credited.
    /// </summary>
    void MiniGameStarting()
    {
        checkpointsCanKill = false;
        HandleCheck(nextCheckpoint);
    }

    public void HandleCheck(int checkpointIndex)
    {
        // A wrong checkpoint is not credited; it kills, unless kills are off or it is the one the
        // player respawns at.
        if (checkpointIndex != nextCheckpoint)
        {
            if (checkpointsCanKill && checkpoints[checkpointIndex] != playerCheckpointHandler.currentCheckpoint)
                SendMessageUpwards("Kill");
            return;
        }

        playerCheckpointHandler.SetRespawnPoint(checkpoints[nextCheckpoint]);
        if (nextCheckpoint == checkpoints.Length - 1)
        {
            // With two entries, laps 0 and 1 use their own entry, and lap 2 onward uses entry 1.
            int lapInfoIndex = completedLaps >= lapInfo.Length ? lapInfo.Length - 1 : completedLaps;

            LBPKTimeManager.instance.AddTimeCombo(lapInfo[lapInfoIndex].timePerLap);

            nextCheckpoint = 0;
            completedLaps++;
			LBPKAchievementHandler.instance.NewLap();
            if (onLapFinished != null)
                onLapFinished(completedLaps);
        }
        else
        {
            int lapInfoIndex = completedLaps >= lapInfo.Length ? lapInfo.Length - 1 : completedLaps;

            LBPKTimeManager.instance.AddTimeCombo(lapInfo[lapInfoIndex].timePerCheckpoint);
            nextCheckpoint++;
        }
    }

    /// <summary>
    /// Also raises onLapFinished with 0 after clearing the counters.
    /// </summary>
    void ResetProgress()
    {
        nextCheckpoint = 0;
        completedLaps = 0;

        if (onLapFinished != null)
            onLapFinished(completedLaps);
    }
}
