/*
 * Counts gameplay events toward achievements through a static instance, and times each lap so that
 * a fast lap advances the lap-time achievement. Update adds up unpaused time since the last lap.
 * NewLap checks that total against lapTime and then sets it back to zero.
 */
using UnityEngine;

public class LBPKAchievementHandler : MonoBehaviour {
	public static LBPKAchievementHandler instance;

	public IncrementalAchievement jumpAchievement;
	public IncrementalAchievement hoardBoostAchievement;
	public IncrementalAchievement hoardPersistentAchievement;

	public ProgressAchievement lapTimeAchievement;
	
	public float lapTime = 0;
	
	public IncrementalAchievement driftBoostsAchievement;
	public IncrementalAchievement jetpacksAchievements;

	float timeSinceLastLap = 0;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// A single hoard boost advances two counters: the boost achievement and the persistent hoard
	/// achievement.
	/// </summary>
	public void IncrementHoardBoostAchievement() {
		hoardBoostAchievement.IncrementAchievementCounter(1);
		hoardPersistentAchievement.IncrementAchievementCounter(1);
	}

	public void IncrementJumpAchievement() {
		jumpAchievement.IncrementAchievementCounter(1);
	}

	public void IncrementHoardPersistentAchievement() {
		hoardPersistentAchievement.IncrementAchievementCounter(1);
	}

	public void IncrementDriftBoostAchievement() {
		driftBoostsAchievement.IncrementAchievementCounter(1);
	}

	public void IncrementJetpackAchievement() {
		jetpacksAchievements.IncrementAchievementCounter(1);
	}

	public void NewLap() {
		// The check has to run before the reset, or it would always compare zero against lapTime.
		CheckLapTimeAchievement();
		
		timeSinceLastLap = 0;
	}

	void Update() {
		// Time spent paused is not counted, so pausing mid-lap does not lengthen the measured lap.
		if(LBPKTimeManager.instance.IsPaused) {
			return;
		}
		
		timeSinceLastLap += Time.deltaTime;
	}

	public void CheckLapTimeAchievement() {
		print(timeSinceLastLap);
		// The comparison is strict: with lapTime 60, a lap of 58.5 unpaused seconds counts, but a
		// lap of exactly 60 does not.
		if(timeSinceLastLap < lapTime) {
			lapTimeAchievement.UpdateAchievementProgress(1);
		}
	}
}
