/*
 * On click, sets the linked achievement's progress to 1 through the achievement manager.
 */
using UnityEngine;

public class AchievementDebugButton : MonoBehaviour
{
	public MainMenuAchievementInfo info;

	void OnClick()
	{
		AchievementManager.instance.SetProgress(info.GetAchievementID(), 1f);
	}
}
