/*
 * Drives the INF level scene end to end and checks what each job leaves behind. Each test hands a
 * script of step strings to a Runner: waits, messages sent to named objects, field sets, and
 * presses, drags or touches. It then checks the current panel, pooled objects, health, score, log
 * lines and the Runner's exception count. Start covers the common case. Tests that subscribe to
 * static events first call Fresh and then run the scene on that Runner. The last group calls the
 * scripts' methods directly, sets private fields by reflection, or steps the engine frame by
 * frame.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneRuns;

public class INFTests
{
	const string Scene = "TestSceneLevelModules";
	/// <summary>
	/// Steps read as kind:target. This one sends StartMainGame to INFGameManager, after which the
	/// tests expect the INFGUI panel.
	/// </summary>
	const string StartRun = "send:INFGameManager.StartMainGame";
	/// <summary>
	/// A set: step writes a field on a named object's component. Tests put it before StartRun so
	/// the rusher clone's jumpRange is already 0 when play begins.
	/// </summary>
	const string NoRusher = "set:Rusher(Clone)_000.INFEnemyRusher.jumpRange=0";

	/// <summary>
	/// Every test that goes through Start loads the same scene. The returned Runner keeps the log
	/// lines and exception count that the asserts read.
	/// </summary>
	static Runner Start(params string[] steps) { return Run(Scene, steps); }

	/// <summary>
	/// Reads the private sliderMain field and returns its sliderValue, which the tests compare as a
	/// fraction: above 0.99 at the start, and 0.05 then 0.04 in the drain test.
	/// </summary>
	static float Health() { return Field<UISlider>(INFHealthManager.instance, "sliderMain").sliderValue; }

	[Fact]
	public void EnteringTheSceneSetsUpPoolsAndStartModulesThenShowsTheMenu()
	{
		// After two seconds with no input the menu is up and both pools have handed out their
		// first objects, while the game root is still inactive.
		Runner r = Start("wait:2");
		Assert.Equal("INFMenu", PanelManager.instance.currentPanel);
		INFPool rushers = Get<INFPool>("RusherPool");
		Assert.Single(rushers.mPool);
		Assert.NotNull(rushers.mPool[0].GetComponent<INFGrabbable>().targetUI);
		Assert.True(Get<INFPoolObject>("Module_Second").inUse);
		Assert.True(rushers.mPool[0].inUse);
		Assert.False(SceneKit.Find("INFGame").activeSelf);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void StartingTheMainGameShowsItsGuiWithFullHealth()
	{
		Runner r = Start("wait:1", StartRun, "wait:2");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.True(Health() > 0.99f);
		Assert.True(SceneKit.Find("INFGame").activeSelf);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ModulesStreamAheadAndTheOneBehindGoesBack()
	{
		// After seven seconds of play, the module following Module_Second sits at z 80 and links
		// back to it. Module_Start, now behind the player, is no longer in use.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:7");
		INFLevelModule second = Get<INFLevelModule>("Module_Second");
		INFLevelModule third = second.nextModule;
		Assert.NotNull(third);
		// Compared to two decimal places.
		Assert.Equal(80f, third.transform.position.z, 2);
		Assert.Same(second, third.previousModule);
		Assert.False(Get<INFPoolObject>("Module_Start").inUse);
		Assert.NotNull(third.nextModule);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void TwoGrenadesLightTheBillboardForScoreAndSpecialPower()
	{
		// Two shots 0.2 s apart are enough to score 100 and fill the special meter, and the
		// billboard's _echoMix ends at 0.3.
		Runner r = Start("wait:1", StartRun, "wait:2", "send:Player.Shoot", "wait:0.2", "send:Player.Shoot", "wait:2");
		Assert.True(Logged(r, "Score +100 = 100"));
		Assert.True(SpecialPowerManager.instance.specialPowerFull);
		Assert.Equal(0.3f, Get<MeshRenderer>("Billboard").materials[0].GetFloat("_echoMix"), 3);
	}

	[Fact]
	public void OneHitShortOfRequiredOnlyFlashesTheBillboard()
	{
		// A single shot logs no score, and the billboard's _echoMix is left at 1.
		Runner r = Start("wait:1", StartRun, "wait:2", "send:Player.Shoot", "wait:2");
		Assert.False(Logged(r, "Score +"));
		Assert.False(SpecialPowerManager.instance.specialPowerFull);
		Assert.Equal(1f, Get<MeshRenderer>("Billboard").materials[0].GetFloat("_echoMix"), 3);
	}

	[Fact]
	public void APickupOnTheWayScoresACombo()
	{
		// By 4.5 s into the run the player has reached a pickup, and the first combo point is
		// logged as "Combo +1 = 1".
		Runner r = Start("wait:1", StartRun, "wait:4.5");
		Assert.True(Logged(r, "Combo +1 = 1"));
	}

	[Fact]
	public void TheRusherDrainsHealthToGameOverAndTheScoreIsReported()
	{
		// Starts at -1 so that an event which never fires cannot pass the check for 1.
		float reported = -1f;
		INFScoreManager.AchievementScoreHandler report = s => reported = s;
		// The handler is attached to a fresh Runner before the scene runs, so the score reported
		// at game over is caught.
		Runner r = Fresh();
		INFScoreManager.onAchievementScore += report;
		try
		{
			r.Run(Scene, "wait:1", StartRun, "wait:8");
			Assert.Equal("INFScoreSummary", PanelManager.instance.currentPanel);
			// Game over leaves timeScale at 0. The finally block puts it back to 1 and detaches
			// the static handler so neither outlives this test.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(1f, reported);
			Assert.Equal(1, PlayerPrefs.GetInt("INFHighScore"));
			INFEnemyRusher rusher = Get<INFPool>("RusherPool").mPool[0].GetComponent<INFEnemyRusher>();
			// The rusher's visual material color is expected to be back to white after the run
			// ends.
			Assert.Equal(Color.white, Field<Renderer>(rusher, "visual").material.color);
		}
		finally
		{
			INFScoreManager.onAchievementScore -= report;
			Time.timeScale = 1f;
		}
	}

	[Fact]
	public void TheHelicopterAndTheArmedZombieFireRocketsThatCostHealth()
	{
		// NoRusher keeps the rusher out of it, so every "Player hit for 10" line below comes from
		// the helicopter and zombie rockets.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:6");
		INFPoolObject appache = Get<INFPool>("AppachePool").mPool[0];
		Assert.True(appache.inUse);
		Vector3 start = appache.transform.position;
		r.Apply("wait:5");
		// r.lines holds the whole run's log, so exactly three hits are expected by 11 s, with
		// health below 0.75.
		Assert.Equal(3, r.lines.FindAll(l => l.EndsWith("Player hit for 10")).Count);
		Assert.True(Health() < 0.75f);
		Assert.NotEqual(start, appache.transform.position);
		// Ten seconds further on, the helicopter has gone back to its pool.
		r.Apply("wait:10");
		Assert.False(appache.inUse);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ARusherGrabbedAndThrownStopsAttackingAndGoesBackToItsPool()
	{
		Runner r = Start("wait:1", StartRun, "wait:3.2");
		INFGrabNGUI target = Get<INFGrabNGUI>("RusherTarget(Clone)");
		INFPoolObject rusher = target.grabbable.GetComponent<INFPoolObject>();
		Assert.True(target.IsHighlighted());
		// Press and drag are sent straight to the target, 200 units up. After a second the rusher
		// is held, and releasing it makes it thrown.
		target.SendMessage("OnPress", true);
		target.SendMessage("OnDrag", new Vector2(0f, 200f));
		r.Apply("wait:1");
		Assert.Equal(INFGrabbable.State.held, target.grabbable.ReturnState());
		target.SendMessage("OnPress", false);
		Assert.Equal(INFGrabbable.State.thrown, target.grabbable.ReturnState());
		// 3.5 s after the throw the rusher is back in its pool, and the game panel is still up
		// rather than game over.
		r.Apply("wait:3.5");
		Assert.False(rusher.inUse);
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void AnObstacleThrownIntoTheRusherKillsItAndCountsForTheAchievement()
	{
		// The obstacle is pressed, dragged by 0,-30, held for 1.1 s and released toward the
		// rusher.
		Runner r = Start("wait:1", StartRun, "wait:2", "press:ObstacleTarget(Clone)", "wait:0.5", "drag:ObstacleTarget(Clone):0,-30",
			"wait:1.1", "release:ObstacleTarget(Clone)", "wait:0.5");
		Assert.True(Logged(r, "Enemy Die removing Rusher(Clone)_000"));
		Assert.True(Logged(r, "Rushers killed: 1"));
		// One rusher killed gives the INFRushersInOneThrow achievement a progress of 1/3.
		Assert.Equal(1f / 3f, AchievementManager.instance.GetProgress("INFRushersInOneThrow"), 3);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void PauseResumeResetRestartAndQuitToTheMainMenu()
	{
		// Pausing after three seconds sets timeScale to 0 and shows INFPause; ResumeGame restores
		// both.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:3", "send:INFGameManager.PauseGame", "wait:1");
		Assert.Equal("INFPause", PanelManager.instance.currentPanel);
		Assert.Equal(0f, Time.timeScale);
		r.Apply("send:INFGameManager.ResumeGame");
		r.Apply("wait:1");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.Equal(1f, Time.timeScale);
		r.Apply("send:INFGameManager.ResetButton");
		// ResetButton puts the player at z 40, while RestartGame puts it back at z -5.
		Assert.Equal(40f, SceneKit.Find("Player").transform.position.z, 1);
		r.Apply("send:INFGameManager.RestartGame");
		r.Apply("wait:1");
		Assert.Equal(-5f, SceneKit.Find("Player").transform.position.z, 1);
		r.Apply("wait:2");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		r.Apply("send:INFGameManager.QuitToMainMenu");
		r.Apply("wait:2");
		// QuitToMainMenu must both set the level to load and actually load MainMenu.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("MainMenu", LoadingInfo.levelToLoad);
	}

	[Fact]
	public void BuildChildBuildingsStacksRandomFloorsAndCombinesThem()
	{
		// Build runs without starting the game.
		Runner r = Start("send:INFBuildingFactory.Build");
		Transform build = SceneKit.Find("Building").transform.Find("currentBuild");
		Assert.Single(build);
		Assert.Equal("Combined mesh", build.GetChild(0).name);
		// The expected depth is written as 4 + 3 × 3 + 1 = 14: five terms, matching the "combined
		// 5 parts" log line.
		Assert.Equal(4f + 3 * 3f + 1f, SceneKit.Find("Building").GetComponent<BoxCollider>().size.z, 3);
		Assert.True(Logged(r, "combined 5 parts"));
	}

	// Bonus games: two grenades fill the meter, button 2 spends it. The gap between the shots decides
	// which game the seeded dice pick.
	static Runner Bonus(string gap, params string[] more)
	{
		// The two shots use press and release on ShootTrigger with gap seconds between them. After
		// 1.6 s button 2 is clicked, and half a second later the bonus game is running. The tests
		// use a gap of 0.1 for bonus game one and 0.2 for bonus game two.
		string[] steps = { NoRusher, "wait:1", StartRun, "wait:2", "press:ShootTrigger", "release:ShootTrigger", "wait:" + gap,
			"press:ShootTrigger", "release:ShootTrigger", "wait:1.6", "send:InputManager.Button2Click", "wait:0.5" };
		Runner r = Fresh();
		r.Run(Scene, steps);
		// Extra steps are applied to the same Runner after the bonus game has begun.
		foreach (string step in more) r.Apply(step);
		return r;
	}

	/// <summary>
	/// Reads the score manager's private currentScore.
	/// </summary>
	static float Score() { return Field<float>(INFScoreManager.instance, "currentScore"); }

	[Fact]
	public void ButtonTwoWithAFullMeterStartsBonusGameOneAndSuspendsTheMainGame()
	{
		// INFCZ1_Played is saved as 1. INFPlayedBoth stands at 0.5, one of the two kinds played.
		Runner r = Bonus("0.1");
		Assert.Equal("INFCZ1GUI", PanelManager.instance.currentPanel);
		Assert.False(SceneKit.Find("INFGame").activeSelf);
		Assert.True(SceneKit.Find("INFCZ1Game").activeSelf);
		Assert.False(SpecialPowerManager.instance.specialPowerFull);
		Assert.Equal(1, PlayerPrefs.GetInt("INFCZ1_Played"));
		Assert.Equal(0.5f, AchievementManager.instance.GetProgress("INFPlayedBoth"), 3);
		// The game is left running ten more seconds to check it ends without exceptions.
		r.Apply("wait:10");
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void BonusGameOneCatchesPickupsWithTheBoardAndReturnsToTheMainGameWithTheScore()
	{
		// The touch at 640,200 moves the board to x 0 and y -102.6, under the falling pickups.
		Runner r = Bonus("0.1", "touch:640,200:4");
		Vector3 board = SceneKit.Find("HoverBoard").transform.position;
		Assert.Equal(0f, board.x, 1);
		Assert.Equal(-102.6f, board.y, 1);
		float during = Score();
		// 101 is the score with no catches, as the missed-pickups test shows, so anything above it
		// came from caught pickups.
		Assert.True(during > 101f);
		r.Apply("wait:7");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.True(SceneKit.Find("INFGame").activeSelf);
		Assert.False(SceneKit.Find("INFCZ1Game").activeSelf);
		Assert.True(Score() >= during);
		// On failure, the message dumps the whole log.
		Assert.True(SceneKit.Find("Cole").transform.localPosition.magnitude < 0.01f, string.Join("\n", r.lines));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void HealthDoesNotDrainWhileTheMainGameIsSuspendedOrBonusGameOneHasEnded()
	{
		// PlayINFCZ1 is sent directly, so no meter is needed. Health must not change across one
		// engine step while the main game is suspended.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:3", "send:INFGameManager.PlayINFCZ1");
		float suspended = Health();
		Engine.Step();
		Assert.Equal(suspended, Health());
		r.Apply("wait:1");
		while (SceneKit.Find("INFCZ1Game").activeSelf) Engine.Step();
		float ended = Health();
		Engine.Step();
		Assert.Equal(ended, Health());
		r.Apply("wait:1");
		Assert.True(Health() < ended);
	}

	[Fact]
	public void MissedPickupsFallIntoTheRemoverWithoutScoring()
	{
		// A touch at 100,650 misses everything. The score stays at 101, and no pickup in use has
		// fallen below y -107.6.
		Runner r = Bonus("0.1", "touch:100,650:3");
		Assert.Equal(101f, Score(), 1);
		INFPool pickups = Get<INFPool>("CZPickupPool");
		Assert.True(Array.TrueForAll(pickups.mPool, p => !p.inUse || p.transform.position.y > -107.6f));
		Assert.True(Array.FindAll(pickups.mPool, p => p.inUse).Length < 5);
		r.Apply("wait:8");
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void BonusGameTwoStickersKillTheEnemyHitAndTheMainGameRunsOn()
	{
		// The touch at 833,282 fires a sticker at the rusher. Unlike bonus game one, the main game
		// stays active throughout.
		Runner r = Bonus("0.2", "touch:833,282:0.1", "wait:2");
		Assert.Equal("INFCZ2GUI", PanelManager.instance.currentPanel);
		Assert.Equal(1, PlayerPrefs.GetInt("INFCZ2_Played"));
		Assert.True(SceneKit.Find("INFGame").activeSelf);
		Assert.True(Logged(r, "Hit StickerHit Rusher(Clone)_000"));
		Assert.True(Logged(r, "Enemy Die removing Rusher(Clone)_000"));
		r.Apply("wait:9");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.False(SceneKit.Find("INFCZ2Game").activeSelf);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void BothKindsOfBonusGameInOneRunCompleteTheAchievement()
	{
		// Bonus game two runs its full 11 s before bonus game one starts. Playing both kinds in
		// one run unlocks INFPlayedBoth, logged as a Flurry event.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:2", "send:INFGameManager.PlayINFCZ2", "wait:11",
			"send:INFGameManager.PlayINFCZ1", "wait:1");
		Assert.True(Logged(r, "Flurry event Achievement Unlocked (Achievement ID=INFPlayedBoth)"));
		Assert.Equal("INFCZ1GUI", PanelManager.instance.currentPanel);
		Assert.Equal(0.5f, TokenManager.instance.progress, 3);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ARestartStartsLikeAFreshRun()
	{
		// The same two shots are made before and after the restart. Each score and combo line
		// appears exactly twice, so the restart set the score back to 0.
		Runner r = Start("wait:1", StartRun, "wait:2", "send:Player.Shoot", "wait:0.2", "send:Player.Shoot", "wait:2",
			"send:INFGameManager.RestartGame", "wait:2.1", "send:Player.Shoot", "wait:0.2", "send:Player.Shoot", "wait:2.5");
		Assert.Equal(2, r.lines.FindAll(l => l.EndsWith("Score +100 = 100")).Count);
		Assert.Equal(2, r.lines.FindAll(l => l.EndsWith("Combo +1 = 101")).Count);
	}

	[Fact]
	public void ASecondBonusGameSpendsTheMeterRefilledAfterTheFirst()
	{
		// Eleven seconds after bonus game two the meter is full again. Button 2 spends it and one
		// of the two games starts, depending on the dice.
		Runner r = Bonus("0.2", "touch:833,282:0.1", "wait:11");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.True(SpecialPowerManager.instance.specialPowerFull);
		r.Apply("send:InputManager.Button2Click");
		r.Apply("wait:0.5");
		Assert.False(SpecialPowerManager.instance.specialPowerFull);
		Assert.True(SceneKit.Find("INFCZ1Game").activeSelf || SceneKit.Find("INFCZ2Game").activeSelf);
	}

	[Fact]
	public void ARestartDuringBonusGameOneLaysTheLevelOutAfresh()
	{
		// Restarting during bonus game one puts Module_Start back in use. The player entering it
		// is logged once per run, twice in all.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:7", "send:INFGameManager.PlayINFCZ1", "wait:2",
			"send:INFGameManager.RestartGame", "wait:3");
		Assert.True(Get<INFPoolObject>("Module_Start").inUse);
		Assert.True(SceneKit.Find("Module_Start").activeSelf);
		Assert.Equal(2, r.lines.FindAll(l => l.EndsWith("Player entered Module_Start, next Module_Second")).Count);
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
	}

	[Fact]
	public void AfterARestartTheStreamedModulesAreBackInTheirPool()
	{
		// Twelve seconds of streaming, then a restart and ten more: the module pool never runs
		// dry, and Module_Second is entered once in each run.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:12", "send:INFGameManager.RestartGame", "wait:10");
		Assert.False(Logged(r, "No free Spawnable in ModulePool"));
		Assert.Equal(2, r.lines.FindAll(l => l.Contains("Player entered Module_Second, next Module_")).Count);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ButtonTwoDoesNothingUntilTheMeterIsFull()
	{
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:2", "send:InputManager.Button2Click", "wait:1");
		Assert.Equal("INFGUI", PanelManager.instance.currentPanel);
		Assert.False(SceneKit.Find("INFCZ1Game").activeSelf);
		Assert.False(SceneKit.Find("INFCZ2Game").activeSelf);
	}

	[Fact]
	public void TheOtherLevelToolsFindTheirPartsAndSpawnABillboard()
	{
		// Each tool is sent its method directly. The module pool finds 4 modules, Module_Second
		// finds 4 spawns and the move manager finds 6 threats. The sign spawn places a child at
		// (10, 2, 60).
		Runner r = Start("wait:1", "send:ModulePool.FindModules", "send:Module_Second.FindSpawns",
			"send:INFGameMoveManager.FindThreats", "send:AddSignSpawn.Spawn");
		Assert.Equal(4, Get<INFModulePool>("ModulePool").mPool.Length);
		Assert.Equal(4, Field<INFSpawn[]>(Get<INFLevelModule>("Module_Second"), "spawns").Length);
		Assert.Equal(6, Field<INFGrabNGUI[]>(Get<INFGameMoveManager>("INFGameMoveManager"), "threats").Length);
		Transform spawned = SceneKit.Find("AddSignSpawn").transform.GetChild(0);
		Assert.Equal(new Vector3(10f, 2f, 60f), spawned.position);
		Assert.Equal(0, r.exceptions);
	}

	// The rules the jobs rest on.

	[Fact]
	public void TheTierManagerMovesOnOnceATierServedItsQuota()
	{
		Runner r = Start("wait:1");
		INFTierManager tiers = Get<INFTierManager>("TierManager");
		INFModulePool first = Get<INFModulePool>("ModulePool");
		// A second tier with one pool object named Late.
		INFPool second = SceneKit.Obj("SecondTier").AddComponent<INFPool>();
		second.mPool = new[] { SceneKit.Obj("Late").AddComponent<INFPoolObject>() };
		// The private fields are set by reflection: two tiers, a quota of one spawn each, and
		// counters starting at zero.
		typeof(INFTierManager).GetField("tiers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tiers, new INFPool[] { first, second });
		typeof(INFTierManager).GetField("spawnsInTier", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tiers, new[] { 1, 1 });
		typeof(INFTierManager).GetField("mSpawnedInTier", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tiers, new int[2]);
		// The first withdraw fills tier one's quota from ModulePool. The second comes from
		// SecondTier. The third finds SecondTier's only object already out, returns null and logs
		// it.
		Assert.Same(first, tiers.Withdraw().pool);
		Assert.Same(second.mPool[0], tiers.Withdraw());
		Assert.Null(tiers.Withdraw());
		Assert.True(Logged(r, "No free Spawnable in SecondTier"));
	}

	[Fact]
	public void ComboPointsComingAsTheLastComboRunsOutAreAllCounted()
	{
		// NoRusher and 1.8 s of play leave the score at 0 before the two combo points are added.
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:1.8");
		INFScoreManager score = INFScoreManager.instance;
		score.AddScoreCombo(1f, Vector3.zero);
		while (Field<float>(score, "scoreComboTimer") > 0f) Engine.Step();
		score.AddScoreCombo(1f, Vector3.zero);
		r.Apply("wait:0.7");
		Assert.Equal(2f, Score(), 3);
	}

	[Fact]
	public void DrainNeverTakesHealthBelowItsFloorButHitsDoAndKill()
	{
		Runner r = Start(NoRusher, "wait:1", StartRun, "wait:2.5");
		// Removing 93 and letting the drain run for two seconds leaves health at its floor of
		// 0.05.
		INFHealthManager.instance.RemoveHealth(93f);
		r.Apply("wait:2");
		Assert.Equal(0.05f, Health(), 3);
		INFPlayer player = INFGameVariables.instance.player;
		// A 1-point hit returns true and goes below the floor to 0.04. A 50-point hit still
		// returns true and leaves the reading at 0.04. 1.1 s later a further hit returns false and
		// the death is logged.
		Assert.True(player.TakeDamage(1f));
		Assert.Equal(0.04f, Health(), 3);
		Assert.True(player.TakeDamage(50f));
		Assert.Equal(0.04f, Health(), 3);
		r.Apply("wait:1.1");
		Assert.False(player.TakeDamage(50f));
		Assert.True(Logged(r, "INF player died"));
	}
}
