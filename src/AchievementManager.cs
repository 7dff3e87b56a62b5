/*
 * Keeps achievement progress in PlayerPrefs, one float per achievement ID, and routes updates
 * through a single scene-wide manager reached by the static instance. Callers pass an ID and a
 * progress value, and AchievementInfo decides whether the value is accepted and whether it has
 * just completed. Only a new completion triggers the analytics event, the localized pop-up, the
 * token queue and a mission refresh.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AchievementInfo
{
    public string achievementID;
    public float progress
    {
        // The ID is the PlayerPrefs key, and an ID that was never saved reads as 0.
        get { return PlayerPrefs.GetFloat(achievementID, 0f); }
        private set { PlayerPrefs.SetFloat(achievementID, value); }
    }
    public string texture;
    public string titleID;
    public string messageID;
    public float progressValue = 0.5f;
    public AchievementCategory category;
    public bool canDecrease = false;
    public bool isComplete
    {
        get { return progress >= 1; }
    }

    public void ResetProgress()
    {
        if(!isComplete)
            progress = 0;
    }

    /// <summary>
    /// Returns true only when this call leaves the achievement complete. Without the override, an
    /// already complete achievement returns false, so the manager reacts to each completion once.
    /// Example: with 0.4 stored and canDecrease false, 0.3 is rejected, while 1.2 is stored and
    /// returns true.
    /// </summary>
    public bool SetProgress(float newProgress, bool overrideCompleteCheck)
    {
        if(!overrideCompleteCheck)
        {
            if(isComplete)
                return false;
            if (newProgress <= progress && !canDecrease)
                return false;
        }

        progress = newProgress;
        return isComplete;
    }
}

public class AchievementManager : MonoBehaviour
{
    public AchievementInfo[] achievements;
    public AchievementPopUp achievementPopUp;
    public FlurryEventParams flurryEvent;
    private Dictionary<string, AchievementInfo> achievementDictionary;
    public string flurryEventParamKey = "Achievement ID";
    public static AchievementManager instance;

    private void Awake()
    {
        instance = this;
        achievementDictionary = new Dictionary<string, AchievementInfo>();
        for(int i=0;i<achievements.Length;++i)
            achievementDictionary.Add(achievements[i].achievementID, achievements[i]);
    }

    private void Start()
    {
        if (MissionController.instance != null)
            MissionController.instance.RefreshAchievements(achievements);
    }

    public void SetProgress(string achievementID, float progress)
    {
        // An ID missing from the inspector list throws KeyNotFoundException.
        bool isNewComplete = achievementDictionary[achievementID].SetProgress(progress, false);
        if (isNewComplete)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(flurryEventParamKey, achievementID);
            flurryEvent.SetParams(dict);
            flurryEvent.DoFlurryEvent();

            achievementPopUp.ShowPopUp(Localization.instance.Get(achievementDictionary[achievementID].titleID), Localization.instance.Get(achievementDictionary[achievementID].messageID));
            TokenManager.instance.AddAchievementToQueue(achievementDictionary[achievementID]);
            
            // Missions are redrawn so that the completed achievement drops out of the shown list.
            if (MissionController.instance != null)
                MissionController.instance.RefreshAchievements(achievements);
        }
    }

    public float GetProgress(string achievementID)
    {
        return achievementDictionary[achievementID].progress;
    }

    public AchievementInfo[] GetAchievements(AchievementCategory category)
    {
        BetterList<AchievementInfo> matchingAchievements = new BetterList<AchievementInfo>();

        foreach (string id in achievementDictionary.Keys)
        {
            if (achievementDictionary[id].category == category)
                matchingAchievements.Add(achievementDictionary[id]);
        }
        return matchingAchievements.ToArray();
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
