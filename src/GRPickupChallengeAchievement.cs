using UnityEngine;

/// <summary>
/// Counts the crystals picked up (score-combo updates with a combo above 0) between an enabler
/// trigger and a disabler trigger, then reports the ratio to pickupCount as progress.
/// </summary>
public class GRPickupChallengeAchievement : MonoBehaviour {
	/// <summary>
	/// Must match the GameObject name of a ProgressAchievement listed in GRAchievementHandler, or
	/// the report is logged as missing.
	/// </summary>
	[SerializeField]
	string achievementGameObjectName;
	public int pickupCount;

	int counter;
	bool counting;

	void Awake() {
		GRGame.onInitialize += Initialize;
		GRGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy() {
		GRGame.onInitialize -= Initialize;
		GRGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}

	void Initialize() {
		// Subscribed only between game initialize and deinitialize, so combos outside a running
		// game are never counted.
		GRScoreManager.onScoreComboUpdate += IncrementPickupCounter;
	}

	void Deinitialize() {
		GRScoreManager.onScoreComboUpdate -= IncrementPickupCounter;
	}

	void StopGame() {
		counting = false;
		counter = 0;
	}

	void IncrementPickupCounter(float score, float multiplier) {
		// Only a pickup raises the update with a combo above 0; a combo's end and the game's start
		// raise it with 0, and are not pickups.
		if(counting && score > 0) {
			counter += 1;
		}
	}

	public void ActivateAchievementCounter() {
		counting = true;
		counter = 0;
	}

	public void DeactivateAchievementCounter() {
		// Example: 15 pickups with pickupCount 20 gives 0.75; 25 pickups gives 1.25, which is
		// clamped to 1. A variety without crystals (pickupCount 0) reports nothing.
		if(pickupCount > 0) {
			float achievementProgress = (float)counter / (float)pickupCount;

			GRAchievementHandler.instance.ReportProgressAchievement(achievementGameObjectName, Mathf.Clamp01(achievementProgress));
		}

		counter = 0;
		counting = false;
	}
}
