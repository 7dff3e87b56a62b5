/*
 * Entering this trigger starts counting pickups for the linked challenge from zero.
 */
using UnityEngine;

public class GRPickupChallengeEnabler : MonoBehaviour {
	[SerializeField]
	GRPickupChallengeAchievement achievement;

	void OnTriggerEnter() {
		achievement.ActivateAchievementCounter();
	}
}
