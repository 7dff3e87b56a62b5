/*
 * Builds one MainMenuAchievementInfo row under a UIGrid for each achievement in
 * achievementCategory. The rows are created once in Start. Every later enable refetches the
 * achievements and re-initializes the rows, pairing them by index. HideWidgets fades all rows out.
 */
using UnityEngine;

public class MainMenuAchievementManager : MonoBehaviour
{
	public AchievementCategory achievementCategory;
	public MainMenuAchievementInfo mainMenuAchievementPrefab;
	public UIGrid grid;

	private MainMenuAchievementInfo[] achievementInfoObjects;
	
	// Use this for initialization
	private void Start()
	{
		AchievementInfo[] achievements = AchievementManager.instance.GetAchievements(achievementCategory);

		if(achievements == null)
		{
			// With no achievements, achievementInfoObjects stays null, so OnEnable and HideWidgets
			// do nothing.
			return;
		}

		BetterList<MainMenuAchievementInfo> achievementInfoObjectsList = new BetterList<MainMenuAchievementInfo>();
		for(int i = 0; i < achievements.Length; i++)
		{
			MainMenuAchievementInfo achieveInfoObject = ((GameObject)Instantiate(mainMenuAchievementPrefab.gameObject)).GetComponent<MainMenuAchievementInfo>();
			achieveInfoObject.transform.parent = grid.transform;
			achieveInfoObject.transform.localScale = Vector3.one;
			achieveInfoObject.transform.localPosition = Vector3.zero;
			achieveInfoObject.Initialize(Localization.instance.Get(achievements[i].titleID), Localization.instance.Get(achievements[i].messageID), achievements[i].texture, achievements[i].progress, achievements[i].achievementID);
			achievementInfoObjectsList.Add(achieveInfoObject);
		}

		achievementInfoObjects = achievementInfoObjectsList.ToArray();
		// Lays the rows out once all of them are parented, since each was placed at zero.
		grid.Reposition();
	}

	private void OnEnable()
	{
		// Unity calls the first OnEnable before Start, when achievementInfoObjects is still null.
		// That call ends at the null check below.
		if(AchievementManager.instance == null)
		{
			return;
		}

		AchievementInfo[] achievements = AchievementManager.instance.GetAchievements(achievementCategory);

		if(achievements == null || achievementInfoObjects == null)
		{
			return;
		}

		// Rows and achievements are paired by position, so the fresh list must be at least as long
		// as the row array.
		for(int i = 0; i < achievementInfoObjects.Length; i++)
		{
			achievementInfoObjects[i].Initialize(Localization.instance.Get(achievements[i].titleID), Localization.instance.Get(achievements[i].messageID), achievements[i].texture, achievements[i].progress, achievements[i].achievementID);
		}
	}

	public void HideWidgets()
	{
		if(achievementInfoObjects == null)
		{
			return;
		}

		foreach(MainMenuAchievementInfo achievement in achievementInfoObjects)
		{
			achievement.FadeOutColor();
		}
	}
}
