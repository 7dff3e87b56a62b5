/*
 * Drives the Gravity Rush scene through scripted step lists and checks the state each run leaves
 * behind. Most tests build their steps from the shared Start list and pass them to SceneRuns.Run,
 * or apply more steps one at a time on the returned Runner. They then assert on the current panel,
 * the player's controller, scene objects found by name, PlayerPrefs values and lines in the run's
 * log. Some tests put set: steps ahead of Start so that a value is changed before the scene
 * starts. The helpers below read state directly rather than through the scene's interface, Score
 * by reflection on a private field.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneRuns;

/// <summary>The Gravity Rush scene: one test a job, driven like the example, then the rules the jobs rest on.
/// The run is deterministic: the run starts at 1 s; on the floor the player meets the first danger at 9.5 s;
/// a swipe up at 8.5 s kicks the first Nevi; on the left wall the player lives on and rushes through a
/// transition at 14.8 s.</summary>
public class GRTests
{
	/// <summary>
	/// Waits to 1 s, starts the main game and waits 2 s more, so a run built on Start stands at 3 s
	/// and the offsets below add to that: Start plus wait:7 is 10 s, past the 9.5 s danger.
	/// </summary>
	static readonly string[] Start = { "wait:1", "send:GRGameManager.StartMainGame", "wait:2" };

	static Runner Run(params string[] steps) { return SceneRuns.Run("Gravity Rush", steps); }

	static GRPlayerController Player { get { return Get<GRPlayerController>("Player"); } }

	static string Panel { get { return PanelManager.instance.currentPanel; } }

	/// <summary>
	/// If currentScore is renamed or made static, GetField gives null and every test reading Score
	/// throws; the cast also needs the field to stay a float.
	/// </summary>
	static float Score { get { return (float)typeof(GRScoreManager).GetField("currentScore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GRScoreManager.instance); } }

	/// <summary>
	/// Counts the level modules whose isActive is set: 3 for the start area, and no more than 5
	/// however far the long run gets.
	/// </summary>
	static int Placed()
	{
		int n = 0;
		foreach (GRLevelModule m in UnityEngine.Object.FindObjectsOfType<GRLevelModule>()) if (m.isActive) n++;
		return n;
	}

	// Issue 8: the main run.

	[Fact]
	public void EnterFadesInToTheMenu()
	{
		// Only 1 s passes and nothing is sent, so the scene must still be on its menu with both
		// game roots inactive.
		Runner r = Run("wait:1");
		Assert.Equal("GRMenu", Panel);
		Assert.False(SceneKit.Find("GRGame").activeSelf);
		Assert.False(SceneKit.Find("GRCZ1Game").activeSelf);
		Assert.True(Get<Animation>("KatIntro").IsPlaying("Idle"));
		Assert.Equal("High score 0", Get<UILabel>("HighScoreLabel").text);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void StartMainGamePlaysTheIntroAndLaysTheStartArea()
	{
		Runner r = Run(Steps(Start));
		Assert.Equal("GRGUI", Panel);
		Assert.False(SceneKit.Find("Intro").activeSelf);
		Assert.Equal(Vector3.zero, SceneKit.Find("StartPiece").transform.position);
		Assert.Equal(3, Placed());
		Assert.Equal(GRPlayerController.GravityDirection.Down, Player.currentDirection);
		Assert.True(Player.currentForwardSpeed > 5f);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ASwipeJumpsToASideWallAndAnotherKicksAcross()
	{
		// The swipe left comes at 4 s; 1.5 s later the player must stand on the left wall, with x
		// rounded to one decimal at -2.5.
		Run(Steps(Start, "wait:1", "swipe:left", "wait:1.5"));
		Assert.Equal(GRPlayerController.GravityDirection.Left, Player.currentDirection);
		Assert.True(Player.isGrounded);
		Assert.Equal(-2.5f, Player.transform.position.x, 1);
		int kicks = 0;
		Runner r = Run(Steps(Start, "wait:1"));
		// Subscribed once the run stands at 4 s, so the count holds only the kick from the swipe
		// up that follows.
		GRPlayerController.onKick += () => kicks++;
		r.Apply("swipe:up");
		r.Apply("wait:1");
		Assert.Equal(1, kicks);
		Assert.Equal(2.5f, Player.transform.position.y, 1);
	}

	[Fact]
	public void TheTrackIsLaidAheadAndFreedBehindThroughBothAreas()
	{
		// Moving to the left wall at 4 s keeps the player alive past the floor's danger, so by 19
		// s it has gone over 140 units and reached area B's transition and area A's start.
		Runner r = Run(Steps(Start, "wait:1", "swipe:left", "wait:15"));
		Assert.True(Player.transform.position.z > 140f);
		Assert.True(Placed() <= 5);
		Assert.True(Logged(r, "AreaB-Transition lights") && Logged(r, "AreaA-Start lights"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("GR_VISIT_AREAS"));
		Assert.NotEqual(new Color(0.8f, 0.8f, 1f), GlobalColorManager.instance.GetColor());
	}

	[Fact]
	public void ARaisedRowSitsItsHeightAboveTheFloorOfItsPiece()
	{
		// The scene is run with no steps first, so the row's fields can be set before Start lays
		// the piece out.
		Runner r = Fresh();
		r.Run("Gravity Rush");
		GRObjectSpline row = SceneKit.Find("StartPiece").transform.Find("Variety0/ScoreCrystalRow").GetComponent<GRObjectSpline>();
		SceneKit.Set(row, "height", 1f);
		SceneKit.Set(row, "groundLayers", (LayerMask)Player.groundedLayerMask);
		foreach (string step in Start) r.Apply(step);
		GRDynamicObjectBase[] crystals = System.Array.FindAll(UnityEngine.Object.FindObjectsOfType<GRDynamicObjectBase>(), c => c.owner == row && c.isEnabled);
		Assert.Equal(3, crystals.Length);
		// With a height of 1, each of the 3 crystals is expected at x 0 and y -2, whatever its z.
		foreach (GRDynamicObjectBase c in crystals) Assert.Equal(new Vector3(0f, -2f, c.transform.position.z), c.transform.position);
	}

	[Fact]
	public void ARushEmitsItsParticlesAtSixtyFramesASecond()
	{
		Runner r = Run(Steps(Start, "wait:1", "swipe:left", "wait:10.6"));
		ParticleSystem particles = Get<ParticleSystem>("RushParticles");
		int before = particles.particleCount;
		// Half a second at 1/60 s is 30 frames; the finally puts back 1/30 s, because
		// Engine.frameTime carries over into every later test.
		Engine.frameTime = 1f / 60f;
		try { r.Apply("wait:0.5"); }
		finally { Engine.frameTime = 1f / 30f; }
		Assert.True(Player.isRushing);
		// 14 to 16 particles in 0.5 s is about 30 a second; one particle for each of the 30 frames
		// would give 30 and fall outside the range.
		Assert.InRange(particles.particleCount - before, 14, 16);
	}

	[Fact]
	public void ARushIsSteeredByTiltAndLandsOnTheWallItEndsNearest()
	{
		Runner r = Run(Steps(Start, "wait:1", "swipe:left", "wait:10.6"));
		Assert.True(Player.isRushing);
		foreach (string step in new[] { "tilt:0,0.5,-0.87", "wait:1" }) r.Apply(step);
		Assert.False(Player.isRushing);
		Assert.Equal(GRPlayerController.GravityDirection.Up, Player.currentDirection);
	}

	[Fact]
	public void CrystalsAddTheirComboToTheScore()
	{
		Run(Steps(Start, "wait:2.5"));
		Assert.Equal(300f, Score);
		Assert.Equal("Score 300", Get<UILabel>("ScoreLabel").text);
	}

	[Fact]
	public void AComboRunningWhenTheRunEndsCountsInItAndNotInTheNext()
	{
		Run(Steps(Start, "wait:5.3", "send:GRGameManager.Kill", "wait:1"));
		Assert.Equal("GRScoreSummary", Panel);
		Assert.Equal(800, PlayerPrefs.GetInt("GRHighScore"));
		// Same timing, but with a restart instead of a kill: 3 s into the new run the score is the
		// 300 a fresh run shows in the crystal test, so none of the old combo carried over.
		Run(Steps(Start, "wait:5.3", "send:GRGameManager.RestartGame", "wait:3"));
		Assert.Equal(300f, Score);
	}

	[Fact]
	public void AKickFromBelowKillsANeviAndFillsTheSpecialPower()
	{
		Run(Steps(new[] { "set:SpecialPowerManager.SpecialPowerManager.maxSpecialPower=1" }, Steps(Start, "wait:5.5", "swipe:up", "wait:0.5")));
		Assert.True(SpecialPowerManager.instance.specialPowerFull);
		// 0.2 fits one kill out of five, compared to three decimals.
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("GR_DESTROY_NEVI_5"), 3);
		Assert.Equal("GRGUI", Panel);
	}

	[Fact]
	public void ANeviRunIntoKillsThePlayer()
	{
		Runner r = Run(Steps(Start, "wait:5.5", "swipe:up", "wait:3"));
		Assert.Equal("GRScoreSummary", Panel);
		Assert.Equal(GRPlayerController.GravityDirection.Up, Player.currentDirection);
	}

	[Fact]
	public void ADangerKillsIntoTheScoreSummaryAndSavesTheHighScore()
	{
		// Start plus 7 s is 10 s, past the floor's danger at 9.5 s, so the run has ended with 900
		// points.
		Runner r = Run(Steps(Start, "wait:7"));
		Assert.Equal("GRScoreSummary", Panel);
		Assert.Equal(900, PlayerPrefs.GetInt("GRHighScore"));
		// 0.9 is 900 out of 1000, compared to three decimals.
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("GR_SCORE_1000"), 3);
		Assert.Equal("Score 900", Get<UILabel>("SummaryScoreLabel").text);
		Assert.Equal("High score 900", Get<UILabel>("HighScoreLabel").text);
		Assert.True(Get<Animation>("DeathAnimation").IsPlaying("Death"));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void EnteredFromTheMainMenuAScoreOverTheThresholdUnlocksLBPK()
	{
		Runner r = SceneRuns.Run("MainMenu", "set:AssetBundleManager.AssetBundleManager.pointsToUnlockGame=500", "wait:2",
			"send:MainMenuManager.PlayGravityRush", "wait:1", "send:GRGameManager.StartMainGame", "wait:10");
		Assert.Equal("Gravity Rush", Application.loadedLevelName);
		Assert.Equal("GRScoreSummary", Panel);
		Assert.Equal(1, PlayerPrefs.GetInt("LBPK_Unlocked"));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ABookedExtraLifeRespawnsOnceThenTheRunEnds()
	{
		// The lowered scoreForToken lets the first run, which ends at 10 s, earn the tokens for
		// the boost clicked on the summary; the restart begins the run that uses that boost.
		Runner r = Run(Steps(new[] { "set:GRScoreManager.GRScoreManager.scoreForToken=100" }, Steps(Start, "wait:7", "click:ExtraLifeBoost", "send:GRGameManager.RestartGame", "wait:11")));
		Assert.Equal(8, PlayerPrefs.GetInt("Tokens"));
		Assert.Equal("GRGUI", Panel);
		// 11 s into the second run the player has passed the 9.5 s danger but is still playing,
		// back near the start with z under 30, so the extra life has respawned it.
		Assert.True(Player.transform.position.z < 30f);
		r.Apply("wait:5");
		Assert.Equal("GRScoreSummary", Panel);
	}

	[Fact]
	public void PauseStopsTimeUntilResume()
	{
		Runner r = Run(Steps(Start, "send:GRGameManager.PauseGame", "wait:2"));
		Assert.Equal("GRPause", Panel);
		Assert.Equal(0f, Time.timeScale);
		float z = Player.transform.position.z;
		r.Apply("send:GRGameManager.ResumeGame");
		r.Apply("wait:1");
		Assert.Equal("GRGUI", Panel);
		Assert.Equal(1f, Time.timeScale);
		// StartMainGame's test shows a forward speed above 5, so 1 s after resuming the player
		// must have gone more than 4 units; a pause still in force would leave z unchanged.
		Assert.True(Player.transform.position.z > z + 4f);
	}

	[Fact]
	public void RestartStartsANewRunWithoutTheIntro()
	{
		Run(Steps(Start, "wait:7", "send:GRGameManager.RestartGame", "wait:1.5"));
		Assert.Equal("GRGUI", Panel);
		Assert.True(Player.transform.position.z < 10f);
		Assert.Equal(0f, Score);
		Assert.False(SceneKit.Find("Intro").activeSelf);
	}

	[Fact]
	public void QuitGoesThroughLoadingToTheMainMenu()
	{
		Runner r = Run(Steps(Start, "send:GRGameManager.QuitToMainMenu", "wait:2"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Logged(r, "scene: Loading"));
		Assert.False(Logged(r, "Game over"));
	}

	// Issue 9: the minigames.

	[Fact]
	public void Button2SpendsAFullSpecialPowerOnTheMinigamesInTurn()
	{
		Runner r = Run(Steps(new[] { "set:SpecialPowerManager.SpecialPowerManager.maxSpecialPower=1" }, Steps(Start, "wait:5.5", "swipe:up", "wait:0.3", "send:InputManager.Button2Click", "wait:3")));
		Assert.Equal("GRCZ2GUI", Panel);
		Assert.False(SceneKit.Find("GRGame").activeSelf);
		Assert.False(SpecialPowerManager.instance.specialPowerFull);
		Assert.Equal(1, PlayerPrefs.GetInt("GRCZ2_Played"));
		// The power is spent, so a second press must not switch minigames, and the panel stays
		// GRCZ2GUI.
		r.Apply("send:InputManager.Button2Click");
		Assert.Equal("GRCZ2GUI", Panel);
	}

	[Fact]
	public void CZ1RisesWhileButton1IsHeldAndItsCrystalsScore()
	{
		Runner r = Run(Steps(Start, "send:GRGameManager.PlayGRCZ1", "wait:5"));
		Assert.Equal("GRCZ1GUI", Panel);
		Transform player = SceneKit.Find("CZ1Player").transform;
		Assert.Equal(-5f, player.localPosition.y, 1);
		foreach (string step in new[] { "send:InputManager.Button1Down", "wait:0.5" }) r.Apply(step);
		Assert.True(player.localPosition.y > -2f);
		foreach (string step in new[] { "send:InputManager.Button1Up", "wait:5" }) r.Apply(step);
		Assert.True(PlayerPrefs.GetFloat("GR_CZ1_CRYSTALS") > 0f);
		Assert.True(Score >= 100f);
	}

	[Fact]
	public void CZ2FlipsOnASwipeAndCountsItsCrystalsAndTheNoWallRun()
	{
		Runner r = Run(Steps(Start, "send:GRGameManager.PlayGRCZ2", "wait:4", "swipe:up", "wait:0.8"));
		Assert.Equal("GRCZ2GUI", Panel);
		Assert.True(SceneKit.Find("CZ2Player").transform.localPosition.y > 0.9f);
		r.Apply("wait:9");
		Assert.True(PlayerPrefs.GetFloat("GR_CZ2_CRYSTALS") > 0f);
		Assert.Equal(1f, PlayerPrefs.GetFloat("GR_CZ2_NO_WALL"));
	}

	[Fact]
	public void TheMinigameReturnsToTheRunWithItsScoreKept()
	{
		// 15 s after CZ2 starts, play is back in GRGUI with at least 100 points; 8 s later the run
		// has ended, and the saved high score equals the rounded score.
		Runner r = Run(Steps(Start, "send:GRGameManager.PlayGRCZ2", "wait:15"));
		Assert.Equal("GRGUI", Panel);
		Assert.False(SceneKit.Find("GRCZ2Game").activeSelf);
		Assert.True(Score >= 100f);
		r.Apply("wait:8");
		Assert.Equal("GRScoreSummary", Panel);
		Assert.Equal(Mathf.RoundToInt(Score), PlayerPrefs.GetInt("GRHighScore"));
	}

	// Issue 20: the hazards of area B's harder pieces, met from its second standard piece on: the gap, the
	// laser, then (with more pieces an area) the trap.

	static readonly string[] Hard = { "set:LevelModuleManager.GRLevelModuleManager.modulesPerDifficulty=1", "set:LevelModuleManager.GRLevelModuleManager.modulesPerTransition=7" };

	[Theory]
	[InlineData("Laser", "swipe:right wait:12")]
	[InlineData("Trap", "swipe:right wait:10.4 swipe:left wait:6")]
	[InlineData("Killbox", "swipe:left wait:10")]
	public void TheLaserTheTrapAndTheFallKill(string hazard, string steps)
	{
		// Hard leaves one piece a difficulty so the hazards come soon; each case's own steps,
		// split on spaces, follow Start and wait:1.
		Runner r = Run(Steps(Hard, Steps(Start, Steps(new[] { "wait:1" }, steps.Split(' ')))));
		Assert.Equal("GRScoreSummary", Panel);
		Bounds player = Get<BoxCollider>("Player").bounds;
		// For the Laser and Trap cases the player's collider must overlap the hazard's; for
		// Killbox it must not. Only the laser case logs killedByLaser True.
		Assert.Equal(hazard != "Killbox", Get<BoxCollider>(hazard).bounds.Intersects(player));
		Assert.Equal(hazard == "Laser", Logged(r, "killedByLaser: True"));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void AWallChangeInTheFallSavesThePlayerAndCountsTheLastMinuteSave()
	{
		// Only the first Hard setting is used; at 12.6 s the player, on the left wall since 4 s,
		// is falling and no save has been counted yet.
		Runner r = Run(Steps(new[] { Hard[0] }, Steps(Start, "wait:1", "swipe:left", "wait:8.6")));
		Assert.Equal(0f, PlayerPrefs.GetFloat("GR_LAST_MINUTE_SAVE"));
		foreach (string step in new[] { "swipe:right", "wait:1.5" }) r.Apply(step);
		Assert.Equal(1f, PlayerPrefs.GetFloat("GR_LAST_MINUTE_SAVE"));
		Assert.Equal("GRGUI", Panel);
		Assert.Equal(GRPlayerController.GravityDirection.Right, Player.currentDirection);
	}

	// The rules the jobs rest on.

	[Fact]
	public void ARestartDuringAMinigameLeavesTheNextRunLosable()
	{
		// The restart comes at 8 s during CZ1; 9 s later the new run must already be on the score
		// summary.
		Run(Steps(Start, "send:GRGameManager.PlayGRCZ1", "wait:5", "send:GRGameManager.RestartGame", "wait:9"));
		Assert.Equal("GRScoreSummary", Panel);
	}

	[Fact]
	public void AKillDuringAMinigameIsIgnored()
	{
		Runner r = Run(Steps(Start, "send:GRGameManager.PlayGRCZ1", "wait:3", "send:GRGameManager.Kill", "wait:1"));
		Assert.Equal("GRCZ1GUI", Panel);
		Assert.False(Logged(r, "Game over"));
	}

	[Fact]
	public void SuperOrbsAppearOnlyWhenBooked()
	{
		Run(Steps(Start));
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<GRScorePickup>(), p => p.name.StartsWith("SuperOrb") && p.isEnabled);
		Run(Steps(new[] { "set:GRScoreManager.GRScoreManager.scoreForToken=100" }, Steps(Start, "wait:7", "click:SuperOrbsBoost", "send:GRGameManager.RestartGame", "wait:1.5")));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<GRScorePickup>(), p => p.name.StartsWith("SuperOrb") && p.isEnabled);
	}

	[Fact]
	public void AChangeBeforeLandingIsDroppedAfterItsBufferAndNoneWhileRushing()
	{
		// Both swipes come at 4 s with no wait between them; the second is dropped, so gravity
		// stays left.
		Run(Steps(Start, "wait:1", "swipe:left", "swipe:right", "wait:1"));
		Assert.Equal(GRPlayerController.GravityDirection.Left, Player.currentDirection);
		Runner r = Run(Steps(Start, "wait:1", "swipe:left", "wait:10.6", "swipe:down"));
		Assert.True(Player.isRushing);
		Assert.Equal(GRPlayerController.GravityDirection.Left, Player.currentDirection);
	}

	[Fact]
	public void ThePickupChallengeCountsPickupsNotComboUpdates()
	{
		// With pickupCount set to 3, two AddScoreCombo calls followed by 1 s of frames must count
		// as 2 pickups, which gives 2/3 or about 0.667.
		Runner r = Run(Steps(Start, "swipe:left", "wait:1"));
		GRPickupChallengeAchievement challenge = Get<GRPickupChallengeAchievement>("PickupChallenge");
		challenge.ActivateAchievementCounter();
		challenge.pickupCount = 3;
		GRScoreManager.instance.AddScoreCombo(100f);
		GRScoreManager.instance.AddScoreCombo(100f);
		r.Apply("wait:1");
		challenge.DeactivateAchievementCounter();
		Assert.Equal(2f / 3f, PlayerPrefs.GetFloat("GR_PICKUP_CHALLENGE"), 3);
	}

	[Fact]
	public void TouchSteersARushWhileTheGravityIsDown()
	{
		Run(Steps(Start, "wait:1", "swipe:left", "wait:10", "swipe:down", "wait:0.4", "press:RushTouchArea:1100,600", "wait:1", "release:RushTouchArea"));
		Assert.False(Player.isRushing);
		Assert.Equal(GRPlayerController.GravityDirection.Up, Player.currentDirection);
	}

	[Fact]
	public void ANeviMadeWhenItsPoolGrowsIsArmed()
	{
		// A pooledNumber of 1 makes the pool grow for a later Nevi, which must still end the run.
		Runner r = Run(Steps(new[] { "set:NeviPool.GRDynamicLevelObjectPool.pooledNumber=1" }, Steps(Start, "wait:5.5", "swipe:up", "wait:3")));
		Assert.True(Logged(r, "POOL LIMIT EXCEEDED"));
		Assert.Equal("GRScoreSummary", Panel);
	}
}
