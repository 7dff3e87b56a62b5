/*
 * Stores one saved flag for a CheckBoolsAchievement and makes that achievement recompute its
 * progress when Report is called. The flag can also be cleared whenever any of the four games
 * starts.
 */
using UnityEngine;

public class AchievementBoolTrigger : MonoBehaviour
{
    [SerializeField] private CheckBoolsAchievement achievement;
    [SerializeField] private string boolToSet;
    [SerializeField] private bool resetOnGameStart = false;

    private void Awake()
    {
        LBPKGame.onGameStart += StartGame;
        UNCGame.onGameStart += StartGame;
        GRGame.onGameStart += StartGame;
        INFGame.onGameStart += StartGame;
    }

    private void OnDestroy()
    {
        LBPKGame.onGameStart -= StartGame;
        UNCGame.onGameStart -= StartGame;
        GRGame.onGameStart -= StartGame;
        INFGame.onGameStart -= StartGame;
    }

    private void StartGame()
    {
        // Clearing only writes the flag; progress is not rechecked until the next Report.
        if (resetOnGameStart)
            PlayerPrefs.SetInt(boolToSet, 0);
    }

    public void Report(bool done)
    {
        PlayerPrefs.SetInt(boolToSet, done ? 1 : 0);
        achievement.CheckBools();
    }
}
