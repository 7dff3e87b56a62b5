/*
 * Entering this trigger ends counting and reports the linked challenge's progress.
 */
using UnityEngine;

public class GRPickupChallengeDisabler : MonoBehaviour {
	[SerializeField]
	GRPickupChallengeAchievement achievement;

	void OnTriggerEnter() {
		achievement.DeactivateAchievementCounter();
	}
}
