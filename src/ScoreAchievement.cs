/*
 * Turns the achievement score events of any of the four games into progress toward a score target.
 */
using UnityEngine;

public class ScoreAchievement : MonoBehaviour
{
    public string achievementID;
    public float scoreToUnlock = 1000f;

    private void Awake()
    {
        LBPKTimeManager.onAchievementScore += ScoreUpdate;
        GRScoreManager.onAchievementScore += ScoreUpdate;
        UNCScoreManager.onAchievementScore += ScoreUpdate;
        INFScoreManager.onAchievementScore += ScoreUpdate;
    }

    private void OnDestroy()
    {
        LBPKTimeManager.onAchievementScore -= ScoreUpdate;
        GRScoreManager.onAchievementScore -= ScoreUpdate;
        UNCScoreManager.onAchievementScore -= ScoreUpdate;
        INFScoreManager.onAchievementScore -= ScoreUpdate;
    }

    private void ScoreUpdate(float score)
    {
        // Example: a score of 250 against a target of 1000 gives 0.25, and scores past the target
        // clamp to 1.
        float progress = Mathf.Clamp01(score / scoreToUnlock);
        // Only a rise is forwarded, so a weaker run never lowers saved progress, even for
        // achievements that can decrease.
        if (progress > AchievementManager.instance.GetProgress(achievementID))
        {
            AchievementManager.instance.SetProgress(achievementID, progress);
        }
    }
}
