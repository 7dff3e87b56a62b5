/*
 * A trigger that sits under a kickable enemy. Passing it while that enemy is still alive resets
 * the destroy-enemy challenge counter.
 */
using UnityEngine;

public class GREnemyChallengeOnTriggerReset : MonoBehaviour {
	GRKickableEnemy kickableEnemy;

	void Awake() {
		kickableEnemy = transform.parent.GetComponent<GRKickableEnemy>();

		if(kickableEnemy == null) {
			Debug.LogError("HIERARCHY ERROR! Enemy Challenge Reset Trigger must be under parent with GRKickableEnemy component!");
		}
	}

	void OnTriggerEnter() {
		if(!kickableEnemy.killed) {
			GRAchievementHandler.instance.ResetDestroyNeviChallengeAchievement();
		}
	}
}
