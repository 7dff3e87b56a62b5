/*
 * Before a game, shows randomly chosen unfinished achievements from this screen's category, one
 * per label slot. It also slides the mission panel in and out with its child tweeners. The
 * achievement manager calls RefreshAchievements at its start and after each completion, through
 * the static instance this component sets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Transposes achievements to the screen pre-game
/// </summary>
public class MissionController : MonoBehaviour
{
    [SerializeField] private UILabel[] missionLabels;
    [SerializeField] private GameObject missionGUIBranch;
    [SerializeField] private AchievementCategory gameCategory;
    public static MissionController instance;

    private List<AchievementInfo> currentMissions;

    private bool showingMissions = false;
    private UITweener[] tweeners;

    private void Awake()
    {
        instance = this;

        // The true argument includes inactive children, and sampling at 0 puts every tween at its
        // start before the first toggle.
        tweeners = GetComponentsInChildren<UITweener>(true);
        foreach (UITweener tweener in tweeners)
        {
            tweener.Sample(0, true);    // sample forwards
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void RefreshAchievements(AchievementInfo[] achievements)
    {
        string msg = "Refreshing Achievements:";

        List<AchievementInfo> outstandingMissions = new List<AchievementInfo>();
        currentMissions = new List<AchievementInfo>();

        foreach (AchievementInfo achievement in achievements)
        {
            if (achievement.category == gameCategory
                && !achievement.isComplete)
            {
                outstandingMissions.Add(achievement);
            }
        }

        // This method only deactivates the branch; it never turns it back on.
        if (outstandingMissions.Count == 0)
        {
            missionGUIBranch.SetActive(false);
        }

        else
        {
            for (int i = 0; i < missionLabels.Length; i++)
            {
                if (outstandingMissions.Count > 0)
                {
                    // Picks without repeats, because the chosen mission is removed below. With 5
                    // outstanding missions and 3 labels, 3 distinct missions are shown; with 2
                    // outstanding, the third label is cleared.
                    AchievementInfo mission = outstandingMissions[Random.Range(0, outstandingMissions.Count)];
                    msg += "\nAchievement " + i + ": " + mission.achievementID;
                    currentMissions.Add(mission);
                    missionLabels[i].text = "- " + Localization.instance.Get(mission.messageID);
                    missionLabels[i].MarkAsChanged();
                    outstandingMissions.Remove(mission);
                }
                else
                {
                    missionLabels[i].text = string.Empty;
                }
            }
        }

        Debug.Log(msg);
    }

    public void ShowMissions()
    {
        // The flag keeps calls paired, since each Toggle reverses the tweens and a repeated call
        // would undo the previous one.
        if (showingMissions)
            return;

        showingMissions = true;
        foreach (UITweener tweener in tweeners)
            tweener.Toggle();
    }

    public void HideMissions()
    {
        if (!showingMissions)
            return;

        showingMissions = false;
        foreach (UITweener tweener in tweeners)
            tweener.Toggle();
    }

    private void Update()
    {
        // Z and X show and hide the missions from the keyboard.
        if (Input.GetKeyDown(KeyCode.Z))
            ShowMissions();
        if (Input.GetKeyDown(KeyCode.X))
            HideMissions();
    }

}
