// Unlocks an achievement gradually.
// Example: "Collect 3000 Gems Over Time"
// Attach the script to the object that increments the counter

using UnityEngine;

public class IncrementalAchievement : MonoBehaviour
{
    public string achievementID;
    public string achievementSaveID; // to keep count across sessions
    public int countToUnlock = 1;
    public bool resetOnGameStart = true;
    public bool setCounterActiveOnStart = true;

    private int count;
    private bool counterActive = true;


    private void Awake()
    {
        LBPKGame.onGameStart += StartGame;
        UNCGame.onGameStart += StartGame;
        GRGame.onGameStart += StartGame;
        INFGame.onGameStart += StartGame;

        // The saved count is restored only when a save ID is set, and it is written back only in
        // OnDestroy.
        if (!string.IsNullOrEmpty(achievementSaveID))
            count = PlayerPrefs.GetInt(achievementSaveID, 0);
    }

    private void OnDestroy()
    {
        LBPKGame.onGameStart -= StartGame;
        UNCGame.onGameStart -= StartGame;
        GRGame.onGameStart -= StartGame;
        INFGame.onGameStart -= StartGame;

        if (!string.IsNullOrEmpty(achievementSaveID))
            PlayerPrefs.SetInt(achievementSaveID, count);
    }

    private void StartGame()
    {
        if (resetOnGameStart)
            count = 0;
        if (setCounterActiveOnStart)
            counterActive = true;
    }

    public void IncrementAchievementCounter(int countToAdd)
    {
        // While the counter is inactive, increments are dropped rather than queued.
        if (counterActive == false)
            return;
        count += countToAdd;
        // The float cast avoids integer division, so 1500 of 3000 gives 0.5, not 0. Counts past
        // the target give values above 1, which still complete the achievement.
        AchievementManager.instance.SetProgress(achievementID, (float)count / countToUnlock);
    }

    public void SetCounterActiveState(bool state)
    {
        counterActive = state;
    }

    public void ResetCounter()
    {
        // Only the local count resets. The manager rejects a lower progress unless the achievement
        // can decrease, so stored progress resumes rising only once the count passes its old
        // value.
        count = 0;
    }
}
