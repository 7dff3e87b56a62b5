/*
 * Forwards a progress value to the achievement manager under a fixed achievement ID.
 */
using UnityEngine;

public class ProgressAchievement : MonoBehaviour
{
    public string achievementID;

    public void UpdateAchievementProgress(float progress)
    {
        AchievementManager.instance.SetProgress(achievementID, progress);
    }
}
