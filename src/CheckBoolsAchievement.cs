/*
 * Sets an achievement's progress to the share of its saved flags that are set. For example, 3 of 4
 * flags give 0.75, and an empty flag list gives 0.
 */
using UnityEngine;

public class CheckBoolsAchievement : MonoBehaviour
{
    public string[] bools;
    public string achievementID;

    public void CheckBools()
    {
        float progress = 0;
        for(int i=0;i<bools.Length;++i)
        {
            if (PlayerPrefs.GetInt(bools[i], 0) >= 1)
                progress += (1f / bools.Length);
        }
        AchievementManager.instance.SetProgress(achievementID, progress);
    }
}
