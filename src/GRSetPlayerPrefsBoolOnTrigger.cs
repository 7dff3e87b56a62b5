/*
 * Entering stores 1 under the key, then rechecks the visited-areas achievement.
 */
using UnityEngine;

public class GRSetPlayerPrefsBoolOnTrigger : MonoBehaviour {
	public string playerPrefsBoolID;

	void OnTriggerEnter() {
		PlayerPrefs.SetInt(playerPrefsBoolID, 1);
		GRAchievementHandler.instance.CheckAreasAchievement();
	}
}
