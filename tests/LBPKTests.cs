/*
 * Drives the LBPK kart scene through step scripts and checks panels, kart state, pickups, saved
 * PlayerPrefs and the scripts' static events. Start is the shared opening, and Steps joins it with
 * further steps into one script. The Run overloads either just run that script or first call
 * listen on a fresh Runner, so handlers hear events from the very start. Other tests attach
 * handlers after the run and then Apply more steps, so only later events are recorded.
 * ActivePickups counts enabled pickups of one type in a stretch of track.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneRuns;

/// <summary>The LBPK scene: one test a job, driven like the example, then the rules the jobs rest on.</summary>
public class LBPKTests
{
	/// <summary>
	/// After it the tests expect LBPKGUI. The restart test shows the countdown panel still up 1 s
	/// in and gone 4 s later.
	/// </summary>
	static readonly string[] Start = { "wait:1", "send:LBPK.StartMainGame", "wait:4" };

	static Runner Run(params string[] steps) { return Run(null, steps); }

	/// <summary>Runs the steps; listen subscribes the test to the scripts' events first.</summary>
	static Runner Run(Action listen, params string[] steps)
	{
		Runner runner = Fresh();
		// Called on the fresh Runner before the scene runs, so handlers it attaches see every
		// event of the run.
		if (listen != null) listen();
		runner.Run("LBPK", steps);
		return runner;
	}

	/// <summary>
	/// Looked up on each access rather than cached, so it always finds the kart of the current run.
	/// </summary>
	static LBPKCarController Kart { get { return Get<LBPKCarController>("Kart"); } }

	/// <summary>
	/// Both ends of the z range are inclusive. After the start, for example, 5 score pickups lie
	/// between 0 and 40.
	/// </summary>
	static int ActivePickups<T>(float fromZ, float toZ) where T : LBPKDynamicObjectBase
	{
		int n = 0;
		foreach (T p in UnityEngine.Object.FindObjectsOfType<T>())
			if (p.isEnabled && p.transform.position.z >= fromZ && p.transform.position.z <= toZ) n++;
		return n;
	}

	// Issue 10: the race.

	[Fact]
	public void EnterShowsTheMenuWithAttractMode()
	{
		Runner r = Run("wait:1");
		Assert.Equal("LBPKMenu", PanelManager.instance.currentPanel);
		Assert.True(Get<Animation>("Camera").IsPlaying("AttractMode"));
		Assert.False(SceneKit.Find("CZ1").activeSelf);
		Assert.False(SceneKit.Find("CZ2").activeSelf);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void StartMainGameCountsDownIntoTheRace()
	{
		// The countdown has ended, so the kart is active, attract mode has stopped, five score
		// pickups are out and the opponent's motor audio is on.
		Runner r = Run(Steps(Start));
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
		Assert.True(Kart.isActive);
		Assert.False(Get<Animation>("Camera").IsPlaying("AttractMode"));
		Assert.Equal(5, ActivePickups<LBPKPickupScore>(0f, 40f));
		Assert.True(SceneKit.Find("Opponent").transform.Find("MotorAudio").gameObject.activeSelf);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void TiltSteersAndAReleasedChargedDriftBoosts()
	{
		// A one-second tilt to the right, then level while Button3 is held for 1.5 s to charge a
		// drift. By then the kart is past x 1.
		Runner r = Run(Steps(Start, "tilt:0.3,0,-0.95", "wait:1", "tilt:0,0,-1", "send:InputManager.Button3Down", "wait:1.5"));
		Assert.True(Kart.transform.position.x > 1f);
		float speed = Kart.currentVelocity;
		r.Apply("send:InputManager.Button3Up");
		// The boost gives the larger of 1.5 times the speed and 15. At speed 12 that is 18; at
		// speed 8 it is 15.
		Assert.Equal(Mathf.Max(speed * 1.5f, 15f), Kart.currentVelocity, 3);
		r.Apply("wait:0.1");
		Assert.True(Kart.GetComponent<LBPKCarAnimationController>().isBoosting);
		// One drift boost is saved as 0.1 under LBPK_DRIFT_BOOSTS.
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("LBPK_DRIFT_BOOSTS"), 3);
	}

	[Fact]
	public void ObstaclesAreKnockedAwayAndRailsHoldTheKart()
	{
		Run(Steps(Start, "wait:7"));
		LBPKObstacle crate = UnityEngine.Object.FindObjectOfType<LBPKObstacle>();
		// The kart knocks the crate on from where it lies, at z 110.
		Assert.True(crate.transform.position.z > 111f);
		// A second, separate run steers hard right into the rail.
		Runner r = Run(Steps(Start, "tilt:0.5,0,-0.85", "wait:1.5", "tilt:0,0,-1", "wait:3"));
		// The kart meets the rail nearly across: the rail holds it off and turns it back along the track, and it goes on to close the lap.
		Assert.InRange(Kart.transform.position.x, 28f, 29.5f);
		// A forward x below 0.8 shows the rail has turned the kart back toward the track
		// direction.
		Assert.True(Kart.transform.forward.x < 0.8f);
		List<int> laps = new List<int>();
		LBPKCheckpointManager.onLapFinished += n => laps.Add(n);
		r.Apply("wait:11");
		// Attached after the run, the handler only sees the lap finished during the next 11
		// seconds.
		Assert.Equal(new[] { 1 }, laps);
		Assert.True(Kart.transform.position.x < 29.5f);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void CheckpointsAddTimeAndALapReplacesThePickups()
	{
		List<int> laps = new List<int>();
		List<float> combos = new List<float>();
		LBPKCheckpointManager.LapHandler lap = n => laps.Add(n);
		LBPKTimeManager.ComboHandler combo = (c, m) => { if (c > 0f) combos.Add(c); };
		// Both handlers are attached before the run. Checkpoints give time combos of 5, 5 and 15,
		// and laps 0 and 1 are finished within eight seconds.
		Run(() => { LBPKCheckpointManager.onLapFinished += lap; LBPKTimeManager.onTimeComboUpdate += combo; }, Steps(Start, "wait:8"));
		Assert.Equal(new[] { 0, 1 }, laps);
		Assert.Equal(new[] { 5f, 5f, 15f }, combos);
		// After the lap the first stretch is empty, and the five score pickups lie between z 125
		// and 145.
		Assert.Equal(0, ActivePickups<LBPKPickupScore>(0f, 120f));
		Assert.Equal(5, ActivePickups<LBPKPickupScore>(125f, 145f));
		// The saved LBPK_TACKLES value is checked as 0.2, written as times 5 equals 1.
		Assert.Equal(1f, PlayerPrefs.GetFloat("LBPK_TACKLES") * 5f, 3);
	}

	[Fact]
	public void AKillzoneKillsAndTheKartRespawnsAtItsCheckpoint()
	{
		List<Vector3> respawns = new List<Vector3>();
		// Records the kart's position at each reset. It is attached after the opening run, so only
		// the respawn from the later steps counts.
		LBPKGame.GameStateHandler reset = () => respawns.Add(Kart.transform.position);
		Runner r = Run(Steps(Start, "wait:4.5"));
		LBPKGame.onPlayerReset += reset;
		// A left tilt for 1.5 s sends the kart into a killzone. It comes back once, at the
		// checkpoint at z 42.
		foreach (string step in new[] { "tilt:-0.5,0,-0.85", "wait:1.5", "tilt:0,0,-1", "wait:6" }) r.Apply(step);
		Assert.Single(respawns);
		Assert.Equal(new Vector3(0f, 0.5f, 42f), respawns[0]);
	}

	[Fact]
	public void TheClockRunsOutIntoTheScoreSummaryAndSavesTheHighScore()
	{
		// The start time is set before the opening steps, so the clock runs out three seconds into
		// the race.
		Run(Steps(new[] { "set:TimeManager.LBPKTimeManager.startTime=3" }, Steps(Start, "wait:3")));
		Assert.Equal("LBPKScoreSummary", PanelManager.instance.currentPanel);
		Assert.True(PlayerPrefs.GetInt("LBPKHighScore") > 0);
		Assert.True(Kart.gameOver);
	}

	[Fact]
	public void PauseResumeRestartAndQuit()
	{
		Runner r = Run(Steps(Start, "send:LBPK.PauseGame", "wait:1"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("LBPKPause", PanelManager.instance.currentPanel);
		r.Apply("send:LBPK.ResumeGame");
		r.Apply("wait:1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
		r.Apply("send:LBPK.RestartGame");
		r.Apply("wait:1");
		// Restart goes back through the countdown with the kart near z 0.
		Assert.Equal("LBPKCountdown", PanelManager.instance.currentPanel);
		Assert.True(Kart.transform.position.z < 1f);
		r.Apply("wait:4");
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
		r.Apply("send:LBPK.QuitToMainMenu");
		r.Apply("wait:1");
		Assert.Equal("MainMenu", LoadingInfo.levelToLoad);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void OcclusionZonesTrackSideCheersAndSkippingToTheNextCheckpoint()
	{
		// Four seconds in, the near scenery draws and the far scenery's mesh does not. Two seconds
		// later the rider is cheering.
		Runner r = Run(Steps(Start, "wait:4"));
		Assert.True(SceneKit.Find("NearScenery").GetComponentInChildren<Renderer>().enabled);
		Assert.False(SceneKit.Find("FarScenery").transform.Find("Mesh").GetComponent<Renderer>().enabled);
		r.Apply("wait:2");
		Assert.True(Get<Animation>("Rider").IsPlaying("Cheer"));
		List<Vector3> respawns = new List<Vector3>();
		LBPKGame.onPlayerReset += () => respawns.Add(Kart.transform.position);
		r.Apply("send:LBPK.JumpToNextCheckpoint");
		// Skipping ahead respawns the kart at the next checkpoint, z 122.
		Assert.Equal(new[] { new Vector3(0f, 0.5f, 122f) }, respawns);
	}

	[Fact]
	public void OnFlatGroundTheWheelSitsAtItsRestHeight()
	{
		// The ground lies at the far end of the wheel's ray, so the suspension neither lifts nor lowers it.
		Run(Steps(Start, "wait:1"));
		Assert.Equal(0.6f, SceneKit.Find("Wheel").transform.localPosition.z, 3);
	}

	[Fact]
	public void ADestroyedCheckpointHandlerNoLongerHearsTheGame()
	{
		Runner r = Run(Steps(Start));
		// Unity defers Destroy to the end of the frame, hence the short wait. Only log lines from
		// after the restart are searched.
		UnityEngine.Object.Destroy(Get<LBPKPlayerCheckpointHandler>("Checkpoints"));
		r.Apply("wait:0.1");
		int before = r.lines.Count;
		r.Apply("send:LBPK.RestartGame");
		r.Apply("wait:5");
		Assert.DoesNotContain(r.lines.GetRange(before, r.lines.Count - before), l => l.Contains("Checkpoints RestartGame"));
	}

	// Issue 11: the bonus minigames.

	[Fact]
	public void AFullSpecialPowerOnButton2StartsAMinigameAndPausesTheClock()
	{
		// Button 2 six seconds in does nothing because the meter is not yet full. Two seconds
		// later it is full, and a second click starts one of the two minigames.
		Runner r = Run(Steps(Start, "wait:2", "send:InputManager.Button2Click", "wait:0.2"));
		Assert.False(SceneKit.Find("CZ1").activeSelf || SceneKit.Find("CZ2").activeSelf);
		r.Apply("wait:2");
		Assert.True(SpecialPowerManager.instance.specialPowerFull);
		r.Apply("send:InputManager.Button2Click");
		r.Apply("wait:2");
		Assert.True(SceneKit.Find("CZ1").activeSelf || SceneKit.Find("CZ2").activeSelf);
		Assert.False(SceneKit.Find("Race").activeSelf);
		Assert.True(LBPKTimeManager.instance.IsPaused);
		Assert.False(SpecialPowerManager.instance.specialPowerFull);
	}

	[Fact]
	public void Button2StartsABonusGameAgainAfterARestartCutOneShort()
	{
		// The first bonus game is cut short by a restart 4 s in. Setting specialPower to 3 fills
		// the meter, and button 2 must then reach the intro panel again.
		Run(Steps(new[] { "set:TimeManager.LBPKTimeManager.startTime=30" }, Steps(Start, "wait:4", "send:InputManager.Button2Click", "wait:4",
			"send:LBPK.RestartGame", "wait:5", "set:SpecialPowerManager.SpecialPowerManager.specialPower=3", "wait:1", "send:InputManager.Button2Click", "wait:0.5")));
		Assert.Equal("LBPKCZIntro", PanelManager.instance.currentPanel);
	}

	/// <summary>
	/// Keeps the highest score the achievement event reports during the run.
	/// </summary>
	static float MaxScore(params string[] steps)
	{
		float score = 0f;
		Run(() => LBPKTimeManager.onAchievementScore += s => score = Mathf.Max(score, s), steps);
		return score;
	}

	[Fact]
	public void CZ1RiderJumpsByTiltAndScoresThePickups()
	{
		List<float> combos = new List<float>();
		LBPKTimeManager.ComboHandler combo = (c, m) => { if (c > 0f) combos.Add(c); };
		// A rightward tilt four seconds into CZ1 sends the rider to x 5.
		Run(() => LBPKTimeManager.onScoreComboUpdate += combo, Steps(Start, "send:LBPK.PlayLBPKCZ1", "wait:4", "tilt:0.5,0,-0.85", "wait:4"));
		Assert.Equal(5f, SceneKit.Find("CZ1Rider").transform.localPosition.x, 3);
		// The pickups lie along the track on both sides; the rider takes those on the side it jumped to, one by one.
		List<LBPKCZ1PickupScore> taken = new List<LBPKCZ1PickupScore>(UnityEngine.Object.FindObjectsOfType<LBPKCZ1PickupScore>()).FindAll(p => !p.isEnabled);
		// Each pickup taken is reported as a 100-point combo. Taken pickups are disabled and moved
		// above y 1000.
		Assert.Equal(new[] { 100f, 100f }, combos);
		Assert.Equal(2, taken.Count);
		Assert.All(taken, p => Assert.True(p.transform.position.y > 1000f));
		Assert.Equal(1, PlayerPrefs.GetInt("LBPKCZ1_Played"));
	}

	[Fact]
	public void CZ2RunnerSteersByTiltAndScoresThePickups()
	{
		// Tilt -0.2 moves the runner to positive x. The run must report at least 100 points.
		float score = MaxScore(Steps(Start, "send:LBPK.PlayLBPKCZ2", "wait:3", "tilt:-0.2,0,-0.95", "wait:8"));
		Assert.True(score >= 100f);
		Assert.True(SceneKit.Find("CZ2Runner").transform.localPosition.x > 0f);
		Assert.Equal(1, PlayerPrefs.GetInt("LBPKCZ2_Played"));
	}

	[Fact]
	public void CZ2RunnerLeansOverItsIdle()
	{
		Run(Steps(Start, "send:LBPK.PlayLBPKCZ2", "wait:3", "tilt:-0.2,0,-0.95", "wait:2"));
		Animation runner = Get<Animation>("CZ2Runner");
		Assert.True(runner.IsPlaying("Idle"));
		// Both animations play together, with LeanL at a weight above zero.
		Assert.True(runner.IsPlaying("LeanL") && runner["LeanL"].weight > 0f);
	}

	[Fact]
	public void CZ1RiderStaysOnItsSideWithoutInputAt120FramesASecond()
	{
		// Some frames then have no fixed step, so an Update can come before any input is read.
		Engine.frameTime = 1f / 120f;
		try
		{
			Run(Steps(Start, "send:LBPK.PlayLBPKCZ1", "wait:6"));
			Assert.Equal(-5f, SceneKit.Find("CZ1Rider").transform.localPosition.x, 3);
		}
		finally { Engine.frameTime = 1f / 30f; }
	}

	[Fact]
	public void TheRaceResumesAtTheCreditedCheckpointWithTheClockRunning()
	{
		List<Vector3> respawns = new List<Vector3>();
		LBPKGame.GameStateHandler reset = () => respawns.Add(Kart.transform.position);
		// CZ2 starts at 8.5 s into the race. Ten seconds later the race clock is still paused.
		Runner r = Run(Steps(Start, "wait:4.5", "send:LBPK.PlayLBPKCZ2", "wait:10"));
		Assert.True(LBPKTimeManager.instance.IsPaused);
		// Attached now, it records only the respawn at the end of CZ2. That lands at z 82, and the
		// clock runs again.
		LBPKGame.onPlayerReset += reset;
		r.Apply("wait:6");
		Assert.False(SceneKit.Find("CZ2").activeSelf);
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
		Assert.Equal(new[] { new Vector3(0f, 0.5f, 82f) }, respawns);
		Assert.False(LBPKTimeManager.instance.IsPaused);
		Assert.True(Kart.isActive);
		// Three points refill the meter, and spending it must succeed.
		SpecialPowerManager.instance.AddSpecialPower(3);
		Assert.True(SpecialPowerManager.instance.UseSpecialPower());
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ABonusGameStartedBetweenTwoCheckpointsCreditsOneAndTheRaceResumesThere()
	{
		// Button 2 just before checkpoint 1: the kart drives through it during the bonus game's intro.
		List<float> combos = new List<float>();
		List<Vector3> respawns = new List<Vector3>();
		LBPKTimeManager.ComboHandler combo = (c, m) => { if (c > 0f) combos.Add(c); };
		// Two time combos of 5 show that both checkpoints, including the one passed during the
		// intro, were credited.
		Runner r = Run(() => LBPKTimeManager.onTimeComboUpdate += combo, Steps(Start, "wait:5.4", "send:InputManager.Button2Click", "wait:12"));
		LBPKGame.onPlayerReset += () => respawns.Add(Kart.transform.position);
		r.Apply("wait:3");
		Assert.Equal(new[] { 5f, 5f }, combos);
		Assert.Equal(new[] { new Vector3(0f, 0.5f, 82f) }, respawns);
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
	}

	// The rules the jobs rest on.

	[Fact]
	public void AWrongCheckpointKillsButTheRespawnCheckpointDoesNot()
	{
		int deaths = 0;
		Run(() => LBPKGame.onPlayerDie += () => deaths++, Steps(Start, "wait:4.5"));
		LBPKCheckpointManager manager = Get<LBPKCheckpointManager>("Checkpoints");
		// Index 0 causes no death at this point, while index 2 skips a checkpoint and kills once.
		manager.HandleCheck(0);
		Assert.Equal(0, deaths);
		manager.HandleCheck(2);
		Assert.Equal(1, deaths);
	}

	[Fact]
	public void TimeCombosSumInTheirWindowAndLandOnce()
	{
		List<float> combos = new List<float>();
		LBPKTimeManager.ComboHandler combo = (c, m) => combos.Add(c);
		// With only one second on the clock, the run is still on LBPKGUI two seconds later, which
		// shows the combo time was added.
		Runner r = Run(Steps(new[] { "set:TimeManager.LBPKTimeManager.startTime=1" }, Start));
		LBPKTimeManager.onTimeComboUpdate += combo;
		LBPKTimeManager.instance.AddTimeCombo(2f);
		r.Apply("wait:0.2");
		LBPKTimeManager.instance.AddTimeCombo(3f);
		r.Apply("wait:2");
		// The event reports 2, then the running sum 5 as the second combo joins the window, then 0
		// when the window closes.
		Assert.Equal(new[] { 2f, 5f, 0f }, combos);
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
	}

	[Fact]
	public void AScoreComboInTheLastWindowCountsInTheFinalScore()
	{
		Runner r = Run(Steps(new[] { "set:TimeManager.LBPKTimeManager.startTime=3" }, Start));
		while (Field<float>(LBPKTimeManager.instance, "currentTime") > 0.2f) r.Apply("wait:0.1");
		float score = Field<float>(LBPKTimeManager.instance, "currentScore");
		LBPKTimeManager.instance.AddScoreCombo(500f);
		r.Apply("wait:2");
		Assert.Equal("LBPKScoreSummary", PanelManager.instance.currentPanel);
		Assert.True(PlayerPrefs.GetInt("LBPKHighScore") >= score + 500f);
	}

	[Fact]
	public void ABookedExtraLifeAddsTimeOnceWhenTheClockRunsOut()
	{
		// A scan and the extra-life button are used before the race starts. Three seconds on the
		// clock end up extended, with the token spent and time still left eight seconds in.
		Run("set:TimeManager.LBPKTimeManager.startTime=3", "wait:1", "send:TokenManager.MadeScan", "click:ExtraLifeButton",
			"send:LBPK.StartMainGame", "wait:8");
		Assert.True(TokenManager.instance.usedExtraLife);
		Assert.Equal("LBPKGUI", PanelManager.instance.currentPanel);
		Assert.Equal(0, PlayerPrefs.GetInt("Tokens"));
		Assert.True(LBPKTimeManager.instance.HasTimeLeft());
	}

	[Fact]
	public void ARestartInsideACheckpointsComboWindowStillEndsTheNextRun()
	{
		// The restart falls inside the combo window of a checkpoint. The next run, with its own 8
		// s clock, must still reach the summary within 40 seconds.
		Runner r = Run(Steps(Steps(new[] { "set:TimeManager.LBPKTimeManager.startTime=8" }, Start), "wait:3.6", "send:LBPK.PauseGame", "wait:0.5",
			"send:LBPK.RestartGame", "wait:40"));
		Assert.Equal("LBPKScoreSummary", PanelManager.instance.currentPanel);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void BookedSuperOrbsReplaceTheMarkedSpecialPickups()
	{
		// With the replace chance at 1, every marked special pickup becomes a super orb. Those
		// have specialToAdd 3, and none of the plain ones remain.
		Run("set:Pickups.LBPKDynamicObjectManager.superOrbReplaceChance=1", "wait:1", "send:TokenManager.MadeScan", "click:SuperOrbsButton",
			"send:LBPK.StartMainGame", "wait:4");
		int supers = 0, specials = 0;
		foreach (LBPKPickupSpecial p in UnityEngine.Object.FindObjectsOfType<LBPKPickupSpecial>())
			if (p.isEnabled) { if (p.specialToAdd == 3) supers++; else specials++; }
		Assert.Equal(3, supers);
		Assert.Equal(0, specials);
	}

	[Fact]
	public void ALowerScoreKeepsTheHighScore()
	{
		Runner r = Fresh();
		// Set on the fresh Runner before the scene runs, so the three-second race's lower score
		// must leave it at 99999.
		PlayerPrefs.SetInt("LBPKHighScore", 99999);
		r.Run("LBPK", Steps(new[] { "set:TimeManager.LBPKTimeManager.startTime=3" }, Steps(Start, "wait:3")));
		Assert.Equal("LBPKScoreSummary", PanelManager.instance.currentPanel);
		Assert.Equal(99999, PlayerPrefs.GetInt("LBPKHighScore"));
	}

	[Fact]
	public void AHoardPersistentCountGoesToItsOwnTotal()
	{
		// The increment lands as 0.02 in LBPK_TACKLES_TOTAL and leaves LBPK_BOOST_PADS at 0.
		Run("wait:1", "send:LBPKAchievements.IncrementHoardPersistentAchievement");
		Assert.Equal(0.02f, PlayerPrefs.GetFloat("LBPK_TACKLES_TOTAL"), 3);
		Assert.Equal(0f, PlayerPrefs.GetFloat("LBPK_BOOST_PADS"));
	}

	[Fact]
	public void ASpawnRowInactiveAtStartIsPlacedToo()
	{
		Runner r = Run("wait:1");
		GameObject set = new GameObject("Placement");
		// Both the parent and the row start inactive.
		set.SetActive(false);
		GameObject row = new GameObject("Row");
		row.transform.parent = set.transform;
		row.SetActive(false);
		row.AddComponent<LBPKSpawnInfo>().spawnCount = 2;
		// Only LBPKSpawnInfo was added, and the test reads the Spline that comes with it.
		Spline spline = row.GetComponent<Spline>();
		foreach (float z in new[] { 10f, 20f })
		{
			GameObject node = new GameObject("Node");
			node.transform.parent = row.transform;
			node.transform.position = new Vector3(0f, 0.5f, z);
			spline.splineNodesArray.Add(node.AddComponent<SplineNode>());
		}
		LBPKSpawnPlacement placement = set.AddComponent<LBPKSpawnPlacement>();
		// The placement component is added while its object is inactive, then turned on. The
		// inactive row's two nodes must still come back as positions at z 10 and 20.
		set.SetActive(true);
		r.Apply("wait:0.1");
		Assert.Equal(new[] { 10f, 20f }, Array.ConvertAll(placement.GetSpawnPlacementPositions(), p => p.position.z));
		Assert.Equal(0, r.exceptions);
	}
}
