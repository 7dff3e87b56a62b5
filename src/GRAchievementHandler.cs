/*
 * Routes gameplay events to achievement components set in the inspector, so callers reach them
 * through the static instance instead of holding references. Most methods forward a single call:
 * add 1 to a counter, reset it, or switch its counting on or off. Progress achievements are looked
 * up by their GameObject name in a dictionary built in Awake, so any progress report needs the
 * handler's Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class GRAchievementHandler : MonoBehaviour {
	/// <summary>
	/// Set in Awake; if several handlers exist, the last one to wake is the one used.
	/// </summary>
	public static GRAchievementHandler instance;

	public IncrementalAchievement[] destroyNeviAchievements;
	public IncrementalAchievement destroyNeviChallengeAchievement;
	public ProgressAchievement[] progressAchievementList;
	public CheckBoolsAchievement visitedAreasAchievement;
	public IncrementalAchievement lastMinuteSaveAchievement;
	public IncrementalAchievement grcz1ScorePickupAchievement;
	public IncrementalAchievement grcz2ScorePickupAchievement;
	public IncrementalAchievement grcz2NoWallAchievement;

	Dictionary<string, ProgressAchievement> progressAchievements;

	void Awake() {
		instance = this;

		// Keys are GameObject names, so two entries with the same name make Add throw and stop the
		// rest of Awake.
		progressAchievements = new Dictionary<string, ProgressAchievement>();
		foreach(ProgressAchievement achievement in progressAchievementList) {
			progressAchievements.Add(achievement.gameObject.name, achievement);
		}
	}

	public void IncrementDestroyNeviAchievement() {
		// Every entry gets the same +1, so one kill advances each of these achievements together.
		foreach(IncrementalAchievement achievement in destroyNeviAchievements) {
			achievement.IncrementAchievementCounter(1);
		}
	}

	public void IncrementDestroyNeviChallengeAchivement() {
		destroyNeviChallengeAchievement.IncrementAchievementCounter(1);
	}

	public void ResetDestroyNeviChallengeAchievement() {
		destroyNeviChallengeAchievement.ResetCounter();
	}

	public void ReportProgressAchievement(string name, float progress) {
		if(progressAchievements.ContainsKey(name)) {
			progressAchievements[name].UpdateAchievementProgress(progress);
		} else {
			Debug.LogError("MISSING ACHIEVEMENT: " + name);
		}
	}

	public void CheckAreasAchievement() {
		visitedAreasAchievement.CheckBools();
	}

	public void IncrementLastMinuteSaveAchievement() {
		lastMinuteSaveAchievement.IncrementAchievementCounter(1);
	}

	public void IncrementCZ1PickupAchievement() {
		grcz1ScorePickupAchievement.IncrementAchievementCounter(1);
	}

	public void ResetCZ1PickupAchievement() {
		grcz1ScorePickupAchievement.ResetCounter();
	}

	public void IncrementCZ2PickupAchievement() {
		grcz2ScorePickupAchievement.IncrementAchievementCounter(1);
	}

	public void ResetCZ2PickupAchievement() {
		grcz2ScorePickupAchievement.ResetCounter();
	}

	/// <summary>
	/// Resetting also switches counting back on, which undoes DeactivateNoWallAchievement.
	/// </summary>
	public void ResetCZ2NoWallAchievement() {
		grcz2NoWallAchievement.ResetCounter();
		grcz2NoWallAchievement.SetCounterActiveState(true);
	}

	public void DeactivateNoWallAchievement () {
		grcz2NoWallAchievement.SetCounterActiveState(false);
	}

	public void TestCZ2NoWallAchievement () {
		grcz2NoWallAchievement.IncrementAchievementCounter(1);
	}
}
