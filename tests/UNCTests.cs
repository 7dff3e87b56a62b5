using UnityEngine;
using Xunit;
using static SceneRuns;

/// <summary>
/// Runs of the Uncharted scene, each checked through the current module, panel, log and prefs.
/// </summary>
public class UNCTests
{
	const string Scene = "Uncharted";
	const string StartRun = "send:UNCGameManager.StartMainGame";
	// The jump obstacle of the jungle run is reached about 9.7 s into the scene.
	const string NoJumpObstacle = "set:JumpObstacle.UNCRunObstacle.requireJumping=false";
	/// <summary>
	/// With at least 6 open spaces per temple trap the runner gets through the temple. Without
	/// this, the run dies at the wall trap.
	/// </summary>
	const string OpenTraps = "set:TempleTier0.UncTempleModuleTier.minOpenSpacesInTraps=6";
	const string OpenTraps2 = "set:TempleTier0.UncTempleModuleTier.maxOpenSpacesInTraps=7";

	static Runner Start(params string[] steps) { return Run(Scene, steps); }

	static string Module() { return Get<UNCGameModuleController>("ModuleController").CurrentModule.name; }

	// Issue 14: the endless run.

	[Fact]
	public void EnteringTheSceneFillsThePoolsAndShowsTheMenu()
	{
		Runner r = Start("wait:2");
		Assert.Equal("UNCMenu", PanelManager.instance.currentPanel);
		Assert.True(UNCPoolManager.instance.initialized);
		Assert.False(SceneKit.Find("UNCGame").activeSelf);
		Assert.Equal(0, r.exceptions);
	}

	// The minigame's coin layout, the pickups' effects, a scene loaded again mid-run.

	static UNCPickUpCoin[] CZ1Coins()
	{
		// Eight chunks of two coins each, ordered as chunk 0 up, chunk 0 down, chunk 1 up, and so
		// on.
		UNCPickUpCoin[] coins = new UNCPickUpCoin[16];
		for (int i = 0; i < 8; i++)
		{
			// "_00" gives names CoinChunk_00 to CoinChunk_07.
			UNCCZ1CoinChunk chunk = Get<UNCCZ1CoinChunk>("CoinChunk" + i.ToString("_00"));
			coins[2 * i] = chunk.upCoin;
			coins[2 * i + 1] = chunk.downCoin;
		}
		return coins;
	}

	[Fact]
	public void EachCZ1SectionOfAnOddChunkCountEndsOnAStatueThatShowsItsUpgrade()
	{
		// Eight chunks over three sections: 3, 3 and 2.
		Runner r = Start("set:CZ1Logic.UNCCZ1LogicManager.numberOfPickUpSections=3", "wait:3", StartRun, "wait:4", "send:UNCGameManager.PlayMinigame1", "wait:4");
		UNCPickUpCoin[] statues = System.Array.FindAll(CZ1Coins(), c => Field<bool>(c, "upgraded"));
		// One upgraded statue per section, with its particle system playing.
		Assert.Equal(3, statues.Length);
		Assert.All(statues, s => Assert.True(Field<ParticleSystem>(s, "myParticleSystem").isPlaying));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ACollectedSuperOrbPlaysItsOwnParticle()
	{
		Runner r = Fresh();
		// One saved token lets the super orbs boost be booked. superChance 1 makes the first
		// tutorial pickup a super orb.
		PlayerPrefs.SetInt("Tokens", 1);
		r.Run(Scene, NoJumpObstacle, "set:OrbTutorialPickUps_Pickup_00.UNCPickUpCZ.superChance=1", "wait:1", "click:SuperOrbsButton", "wait:2", StartRun, "wait:14");
		UNCPickUpCZ orb = Get<UNCPickUpCZ>("OrbTutorialPickUps_Pickup_00");
		Assert.True(Field<bool>(orb, "usingSuper"));
		Assert.True(Field<ParticleSystem>(orb, "mySuperParticleSystem").isPlaying);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ASceneLoadedAgainMidRunLeavesNoDestroyedObjectToReset()
	{
		Runner r = Start("wait:2", StartRun, "wait:4", "load:Uncharted", "wait:2");
		foreach (string e in new[] { "onPlayerReset", "onReturnFromMinigame" })
		{
			// The events are private statics of UNCGame, read by reflection.
			System.Delegate handlers = (System.Delegate)typeof(UNCGame).GetField(e, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			// The cast to Object uses Unity's == null, which is true for a destroyed object.
			if (handlers != null) Assert.DoesNotContain(handlers.GetInvocationList(), h => (h.Target is UNCGamePlayerAnimation || h.Target is UNCResetTransform) && (Object)h.Target == null);
		}
		r.Apply(StartRun);
		r.Apply("wait:4");
		Assert.Equal("JungleEnter", Module());
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void StartingTheRunPlaysTheEscapeThenTheJungleWithItsGui()
	{
		Runner r = Start("wait:2", StartRun, "wait:4");
		Assert.Equal("UNCGUI", PanelManager.instance.currentPanel);
		Assert.Equal("JungleEnter", Module());
		Assert.True(Logged(r, "Flurry event UNC Game Start"));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void TheTrackRunsFromTheJungleThroughTheOrbTutorialToAnotherArea()
	{
		Runner r = Start(NoJumpObstacle, "wait:2", StartRun, "wait:17");
		// 17 s after the start, the run has left the jungle and is on the balance beam inside the
		// temple.
		Assert.Equal("BalanceBeam", Module());
		Assert.False(Get<UNCGameModuleBase>("JungleEnter").isActive);
		Assert.True(Get<UNCGameModuleBase>("TempleEnter").isActive);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ASwipeUpJumpsTheObstacleAndNoSwipeRunsIntoIt()
	{
		// 3 + 6.4 = 9.4 s into the scene, just before the obstacle at about 9.7 s.
		Runner jumped = Start("wait:3", StartRun, "wait:6.4", "swipe:up", "wait:4");
		Assert.False(Logged(jumped, "killedBy"));
		Assert.Equal("OrbTutorialRun", Module());
		// 3 + 9 = 12 s, past the obstacle without a jump.
		Runner hit = Start("wait:3", StartRun, "wait:9");
		Assert.True(Logged(hit, "killedBy: Jump Obstacle"));
		Assert.Equal(0, jumped.exceptions + hit.exceptions);
	}

	[Fact]
	public void CoinsBuildTheComboAndOrbsFillTheSpecialPower()
	{
		Runner r = Start(NoJumpObstacle, "wait:3", StartRun, "wait:14");
		Assert.Equal(5f, UNCScoreManager.instance.currentCombo);
		Assert.True(SpecialPowerManager.instance.specialPowerFull);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void GameOverTalliesTheComboIntoTheScoreAndShowsTheSummary()
	{
		Runner r = Start("wait:3", StartRun, "wait:9");
		// The combo of 5 is banked into the score at game over and the high score saved.
		Assert.Equal(5f, UNCScoreManager.instance.currentScore);
		Assert.Equal(0f, UNCScoreManager.instance.currentCombo);
		Assert.Equal(5, PlayerPrefs.GetInt("UNCHighScore"));
		Assert.Equal("UNCScoreSummary", PanelManager.instance.currentPanel);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ABookedExtraLifeRespawnsOnceThenTheGameIsOver()
	{
		// With 5 points per token, the first run earns a token, so the extra life can be booked.
		Runner r = Start("set:UNCScoreManager.UNCScoreManager.scoreForToken=5", "wait:3", StartRun, "wait:9",
			"click:ExtraLifeButton", "send:UNCGameManager.RestartGame", "wait:16");
		Assert.True(Logged(r, "Flurry event UNC Respawn"));
		// One score line per run end: the death before the respawn and the final game over.
		Assert.Equal(2, r.lines.FindAll(l => l.Contains("UNC score:")).Count);
		Assert.True(TokenManager.instance.usedExtraLife);
		Assert.Equal("UNCScoreSummary", PanelManager.instance.currentPanel);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void PauseFreezesTheRunResumeGoesOnAndQuitLoadsTheMainMenu()
	{
		Runner r = Start(NoJumpObstacle, "wait:2", StartRun, "wait:5", "send:UNCGameManager.PauseGame", "wait:1");
		Assert.Equal("UNCPause", PanelManager.instance.currentPanel);
		Assert.Equal(0f, Time.timeScale);
		Vector3 paused = SceneKit.Find("Drake").transform.position;
		r.Apply("wait:2");
		// With timeScale 0 the runner does not move over two seconds of pause.
		Assert.Equal(paused, SceneKit.Find("Drake").transform.position);
		r.Apply("send:UNCGameManager.ResumeGame");
		r.Apply("wait:1");
		Assert.Equal("UNCGUI", PanelManager.instance.currentPanel);
		Assert.True(SceneKit.Find("Drake").transform.position.z > paused.z);
		r.Apply("send:UNCGameManager.QuitToMainMenu");
		r.Apply("wait:3");
		Assert.Equal("MainMenu", LoadingInfo.levelToLoad);
		Assert.True(Logged(r, "scene: Loading"));
	}

	[Fact]
	public void RestartAfterGameOverOrFromThePauseStartsAFreshRun()
	{
		Runner r = Start("wait:3", StartRun, "wait:9", "send:UNCGameManager.RestartGame", "wait:2");
		Assert.Equal("UNCGUI", PanelManager.instance.currentPanel);
		Assert.Equal("JungleEnter", Module());
		Assert.Equal(0f, UNCScoreManager.instance.currentScore);
		r.Apply("send:UNCGameManager.PauseGame");
		r.Apply("send:UNCGameManager.RestartGame");
		r.Apply("wait:2");
		// Restarting from the pause must set timeScale back to 1.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("JungleEnter", Module());
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void ButtonTwoPlaysAMinigameInARunStartedAgainAfterAGameOver()
	{
		Runner r = Start("wait:3", StartRun, "wait:9", "send:UNCGameManager.RestartGame", "wait:3.9", "swipe:up", "wait:8", "send:InputManager.Button2Click", "wait:1");
		Assert.True(Logged(r, "Flurry event UNC CZ1 Start"));
	}

	[Fact]
	public void ATempleTrapClosesOnTheRunnerInItsSlot()
	{
		Runner r = Start(NoJumpObstacle, "wait:2", StartRun, "wait:28");
		Assert.True(Logged(r, "killedBy: Wall Trap"));
		Assert.True(Logged(r, "currentModuleType: Temple"));
	}

	[Fact]
	public void TheClimbGoesUpHoldByHoldOnSwipesAndAHoldCrumblesUnderAWaitingClimber()
	{
		// 64.5 s reaches the climb wall only with the temple traps opened.
		string[] toClimb = { NoJumpObstacle, OpenTraps, OpenTraps2, "wait:2", StartRun, "wait:64.5" };
		Runner waited = Start(toClimb);
		Assert.Equal("ClimbWall", Module());
		waited.Apply("wait:5");
		// A climber who waits 5 s on a hold is killed as it crumbles.
		Assert.True(Logged(waited, "killedBy: Falling Node"));
		Runner climbed = Start(toClimb);
		climbed.Apply("swipe:up");
		// Two swipes 0.8 s apart climb out of the wall.
		climbed.Apply("wait:0.8");
		climbed.Apply("swipe:up");
		climbed.Apply("wait:1");
		Assert.Equal("ClimbExit", Module());
		climbed.Apply("wait:3");
		Assert.False(Logged(climbed, "killedBy"));
	}

	[Fact]
	public void ARockSetOffByAHoldKillsAClimberWhoStaysUnderIt()
	{
		Runner r = Start(NoJumpObstacle, OpenTraps, OpenTraps2, "wait:2", StartRun, "wait:64.5", "swipe:up", "wait:4");
		Assert.True(Logged(r, "killedBy: FallingStone"));
	}

	[Fact]
	public void TheBalanceBeamIsCrossedBackFromATiltAndAHardTiltThrowsTheRunnerOff()
	{
		// A tilt of 0.3 for 1.5 s can be brought back to level. A tilt of 0.5 throws the runner
		// off.
		Runner level = Start(NoJumpObstacle, "wait:2", StartRun, "wait:17", "tilt:0.3,0,-1", "wait:1.5", "tilt:0,0,-1", "wait:3.5");
		Assert.Equal("TempleEnter", Module());
		Assert.Equal(1f, PlayerPrefs.GetFloat("UNC_RECOVER_BALANCE"));
		Assert.False(Logged(level, "killedBy"));
		Runner tilted = Start(NoJumpObstacle, "wait:2", StartRun, "wait:17", "tilt:0.5,0,-1", "wait:4");
		Assert.True(Logged(tilted, "killedBy: Bad Balance"));
	}

	[Fact]
	public void TheOrbTutorialFlashesTheSpecialButtonHint()
	{
		Runner r = Start(NoJumpObstacle, "wait:3", StartRun, "wait:11.2");
		Assert.True(Get<UISprite>("SpecialButtonFlashWidget").alpha > 0f);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void TheClimbGraphToolsNameAndPairTheHoldsAndAimEachAtTheOneAbove()
	{
		// The graph tools run in this order: pairing, then nodes, dangers and connectors.
		Runner r = Start("send:ClimbGraph.FindNamePair", "send:ClimbGraph.CalcNodes", "send:ClimbGraph.FindDangersToActivate", "send:ClimbGraph.AssignConnector");
		UNCClimbNodeSpawn first = Get<UNCClimbNodeSpawn>("ClimbWallnode_00");
		// Node 00's only climbable hold is node 01, straight up.
		Assert.Same(Get<UNCClimbNodeSpawn>("ClimbWallnode_01"), Assert.Single(first.climbableNodes));
		Assert.Equal(Vector2.up, first.climbableNodeTargetVectors[0]);
		Assert.Null(first.activatesDangers);
		Assert.NotNull(first.connector);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void AClimberRespawnedByTheExtraLifeCanUseTheSpecialAgain()
	{
		Runner r = Fresh();
		PlayerPrefs.SetInt("Tokens", 1);
		r.Run(Scene, NoJumpObstacle, OpenTraps, OpenTraps2, "wait:1", "click:ExtraLifeButton", "wait:1", StartRun, "wait:70");
		Assert.True(Logged(r, "killedBy: Falling Node"));
		Assert.True(Logged(r, "Flurry event UNC Respawn"));
		// The respawn after the fall must leave the special power unblocked.
		Assert.False(Field<bool>(SpecialPowerManager.instance, "isBlocked"));
	}

	// Issue 15: the minigames.

	[Fact]
	public void ButtonTwoWithAFullSpecialSpendsItOnCZ1ThenTheRunGoesOnWithTheScoreKept()
	{
		// The special is full at 14 s, so Button2 spends it on CZ1.
		Runner r = Start(NoJumpObstacle, "wait:3", StartRun, "wait:14", "send:InputManager.Button2Click", "wait:5");
		Assert.Equal("UNCCZ1GUI", PanelManager.instance.currentPanel);
		Assert.False(SpecialPowerManager.instance.specialPowerFull);
		Assert.False(SceneKit.Find("UNCGame").activeSelf);
		float before = UNCScoreManager.instance.currentScore;
		r.Apply("swipe:down");
		r.Apply("wait:12");
		Assert.Equal("UNCGUI", PanelManager.instance.currentPanel);
		Assert.Equal("JungleEnter", Module());
		Assert.True(UNCScoreManager.instance.currentScore > before);
		Assert.Equal(1, PlayerPrefs.GetInt("UNCCZ1_Played"));
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void CZ2BouncesFromPadToPadSteeredByTiltAndEndsOnAMiss()
	{
		Runner r = Start(NoJumpObstacle, "wait:3", StartRun, "wait:4", "send:UNCGameManager.PlayMinigame2", "wait:4");
		Assert.Equal("UNCCZ2GUI", PanelManager.instance.currentPanel);
		r.Apply("tilt:0.25,0,-1");
		r.Apply("wait:12");
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("UNC_CZ2_BOUNCES"), 3);
		Assert.Equal(1f, PlayerPrefs.GetFloat("UNC_CZ2_ALL_COINS"));
		Assert.Equal("UNCGUI", PanelManager.instance.currentPanel);
		// The bounces reached are worth 2 points.
		Assert.Equal(2f, UNCScoreManager.instance.currentScore);
		Assert.Equal(0, r.exceptions);
	}

	// The rules the jobs rest on.

	[Fact]
	public void AKillBanksTheComboOnceAndStopsScoringUntilTheNextGame()
	{
		Runner r = Start("wait:2", StartRun, "wait:4");
		UNCScoreManager score = UNCScoreManager.instance;
		score.AddScoreCombo(3);
		score.AddMultiplier(1f);
		score.HandleKill();
		score.HandleKill();
		score.AddScoreCombo(10);
		// The first kill banks the combo of 3 with the added multiplier as 6. The second kill and
		// the later combo add nothing.
		Assert.Equal(6f, score.currentScore);
		Assert.Equal(0f, score.currentCombo);
	}

	[Fact]
	public void AClimbTimeScaleOverrideComesBackAfterAPauseAndGoesOnReset()
	{
		Runner r = Start("wait:2", StartRun, "wait:4");
		// An override set during the run is restored after a pause and dropped on cancel.
		UNCTimeScaleController.instance.SetOverride(1.25f);
		r.Apply("send:UNCGameManager.PauseGame");
		Assert.Equal(0f, Time.timeScale);
		r.Apply("send:UNCGameManager.ResumeGame");
		r.Apply("wait:1");
		Assert.Equal(1.25f, Time.timeScale);
		UNCTimeScaleController.instance.CancelOverride();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ASwipeDuringAJumpIsQueuedUntilItLands()
	{
		// The down swipe arrives mid-jump, so it must wait for the landing.
		Runner r = Start(NoJumpObstacle, "wait:3", StartRun, "wait:5.5", "swipe:up", "swipe:down");
		UNCGamePlayerRun runner = Get<UNCGamePlayerRun>("Drake");
		Assert.True(runner.GetJumping());
		Assert.False(runner.GetRolling());
		r.Apply("wait:0.8");
		Assert.True(runner.GetRolling());
	}

	[Fact]
	public void TheClimbTierCanKeepItsLastDangerToggleAndPickUp()
	{
		// Half fills and a certain coin upgrade, so any one danger, toggle or pick-up may be
		// picked.
		Runner r = Start("set:ClimbTier0.UNCClimbModuleTier.dangerFill=0.5", "set:ClimbTier0.UNCClimbModuleTier.toggleFill=0.5",
			"set:ClimbTier0.UNCClimbModuleTier.pickUpFill=0.5", "set:ClimbTier0.UNCClimbModuleTier.coinUpgradeChance=1", "wait:2");
		UNCGameModuleClimb wall = Get<UNCGameModuleClimb>("ClimbWall");
		UNCClimbDangerFalling lastDanger = (Object.Instantiate(wall.dangers[0].gameObject) as GameObject).GetComponent<UNCClimbDangerFalling>();
		wall.dangers = new[] { wall.dangers[0], lastDanger };
		foreach (UNCClimbNode node in wall.climbNodes) node.canToggle = true;
		UNCClimbNode lastNode = wall.climbNodes[2];
		bool dangerKept = false, toggleKept = false, pickUpKept = false;
		// The picks vary, so ten rounds are run and the last danger, node 2's toggle and its
		// pick-up must each be kept at least once.
		for (int i = 0; i < 10; i++)
		{
			Get<UNCClimbModuleTier>("ClimbTier0").GetModule();
			dangerKept |= lastDanger.activeInTier;
			toggleKept |= lastNode.toggling;
			pickUpKept |= Field<bool>(lastNode.pickup, "upgraded");
		}
		Assert.True(dangerKept);
		Assert.True(toggleKept);
		Assert.True(pickUpKept);
		Assert.Equal(0, r.exceptions);
	}
}
