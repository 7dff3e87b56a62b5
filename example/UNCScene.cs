using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static SceneKit;

/// <summary>The "Uncharted" scene: the endless run (jungle, orb tutorial, temple, climb, balance) and
/// its two minigames, with the fewest objects their scripts reach.</summary>
static class UNCScene
{
	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>An object at a local position under the parent.</summary>
	static GameObject At(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = SceneKit.Obj(name, parent);
		// Local position, so the numbers are relative to the parent.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A straight path from the object's origin along +z: the pieces are simple boxes.</summary>
	static Spline Path(GameObject module, float length) { return PathFrom(module, 0f, length); }

	static Spline PathFrom(GameObject module, float from, float to)
	{
		Spline s = Add<Spline>(SceneKit.Obj("Spline", module));
		// Node0 at from and Node1 at to: this order sets the path's direction, and swapping them
		// reverses it. Positions are local to the Spline child.
		s.splineNodesArray.Add(Add<SplineNode>(At("Node0", s.gameObject, 0f, 0f, from)));
		s.splineNodesArray.Add(Add<SplineNode>(At("Node1", s.gameObject, 0f, 0f, to)));
		return s;
	}

	/// <summary>A climb hold at that height; it crumbles 2 s after it is grabbed.</summary>
	static UNCClimbNode Hold(string name, GameObject wall, float height, UNCGamePlayerClimb climber)
	{
		GameObject go = At(name, wall, 0f, height, 0f);
		UNCClimbNode node = Add<UNCClimbNode>(go);
		Set(node, "player", climber);
		Set(node, "shakeParticles", new ParticleSystem[0]);
		Set(node, "stableTime", 2f);
		node.pickup = Add<UNCClimbPickUp>(SceneKit.Obj("PickUp", go));
		node.playerAnchorPoint = At("Anchor", go, 0f, -1f, -0.5f).transform;
		// Each clip name here must equal one of the name strings set below.
		Set(node, "blockAnimations", SceneKit.Anim(SceneKit.Obj("Block", go), SceneKit.Clip("Idle", 1f, WrapMode.Loop), SceneKit.Clip("Loosen1", 1f, WrapMode.Loop), SceneKit.Clip("Loosen2", 1f, WrapMode.Loop), SceneKit.Clip("Loosen3", 1f, WrapMode.Loop), SceneKit.Clip("Fall", 1f, WrapMode.ClampForever)));
		Set(node, "blockIdleName", "Idle");
		Set(node, "blockLoosen1Name", "Loosen1");
		Set(node, "blockLoosen2Name", "Loosen2");
		Set(node, "blockLoosen3Name", "Loosen3");
		Set(node, "blockFallName", "Fall");
		// Thresholds fall 0.75, 0.5, 0.25, in the same order as the Loosen1 to Loosen3 clips.
		Set(node, "loosen1Progress", 0.75f);
		Set(node, "loosen2Progress", 0.5f);
		Set(node, "loosen3Progress", 0.25f);
		Set(node, "togglingAnimations", SceneKit.Anim(SceneKit.Obj("Toggle", go), SceneKit.Clip("Warning", 1f), SceneKit.Clip("ToggleIn", 0.5f), SceneKit.Clip("ToggleOut", 0.5f)));
		Set(node, "warningName", "Warning");
		Set(node, "blockToggleInName", "ToggleIn");
		Set(node, "blockToggleOutName", "ToggleOut");
		// Empty rather than null. Build later links the lower two holds upward and gives the
		// middle hold its danger.
		node.climbableNodes = new UNCClimbNode[0];
		node.climbableNodeTargetVectors = new Vector2[0];
		node.activatesDangers = new UNCClimbDangerFalling[0];
		return node;
	}

	/// <summary>The temple trap's template: four pistons, three hit slots across the lanes, a coin and an orb.</summary>
	static UNCTemplePistonTrap Trap(GameObject prefabs)
	{
		GameObject go = SceneKit.Obj("TemplePistonTrap", prefabs);
		Box(go, new Vector3(6f, 3f, 1f), true);
		UNCTemplePistonTrap trap = Add<UNCTemplePistonTrap>(go);
		trap.trapObject = SceneKit.Obj("TrapObject", go);
		GameObject coin = SceneKit.Obj("Coin", go);
		trap.coin = Add<UNCPickUpCoin>(coin);
		Box(coin, Vector3.one, true);
		GameObject orb = SceneKit.Obj("Orb", go);
		trap.cz = Add<UNCPickUpCZ>(orb);
		Box(orb, Vector3.one, true);
		Set(trap, "particlesLeft", Add<ParticleSystem>(SceneKit.Obj("ParticlesLeft", go)));
		Set(trap, "particlesRight", Add<ParticleSystem>(SceneKit.Obj("ParticlesRight", go)));
		// Each string is both the object's name and the trap's field name, so it must match a
		// field of UNCTemplePistonTrap exactly.
		foreach (string n in new[] { "leftDownPiston", "leftUpPiston", "rightDownPiston", "rightUpPiston" })
		{
			UNCTemplePiston piston = Add<UNCTemplePiston>(SceneKit.Obj(n, trap.trapObject));
			Set(trap, n, piston);
			bool left = n.StartsWith("left");
			Set(piston, "speed", left ? -20f : 20f);
			Set(piston, "moveBlock", SceneKit.Obj("Block", piston.gameObject).transform);
			Set(piston, "moveShadow", SceneKit.Obj("Shadow", piston.gameObject).transform);
			// Left pistons mirror right ones: in at ±5, half at ±3 and out at ±1, with the left
			// speed negated to match.
			Set(piston, "inPosX", left ? -5f : 5f);
			Set(piston, "halfPosX", left ? -3f : 3f);
			Set(piston, "outPosX", left ? -1f : 1f);
			Set(piston, "inPosXShadow", left ? -5f : 5f);
			Set(piston, "outPosXShadow", left ? -1f : 1f);
		}
		// The three slots are contiguous: −3 to −1, −1 to 1 and 1 to 3. Together they span the
		// 6-wide trap box from −3 to 3.
		Set(trap, "leftHitArea", new UNCTemplePistonTrap.HitArea { minHitX = -3f, maxHitX = -1f });
		Set(trap, "middleHitArea", new UNCTemplePistonTrap.HitArea { minHitX = -1f, maxHitX = 1f });
		Set(trap, "rightHitArea", new UNCTemplePistonTrap.HitArea { minHitX = 1f, maxHitX = 3f });
		return trap;
	}

	/// <summary>
	/// Order matters: a name's index sets its animation layer (index + 1), and the step setup reads
	/// clips[1] as "run" and clips[8] as "balance". Each name must also be a public field of
	/// UNCGamePlayerAnimation, because the loop in Build looks every one up by name.
	/// </summary>
	static readonly string[] playerClips =
	{
		"idle", "run", "runRoll", "runJump", "runHit", "runHitLow", "runLeft", "runRight",
		"balance", "balanceLowLeft", "balanceLowRight", "balanceHighLeft", "balanceHighRight", "balanceFallLeft", "balanceFallRight",
		"climbHang", "climbJump", "climbFall", "climbUp", "climbIntro", "climbJog",
	};

	static AnimationClip PlayerClip(string name)
	{
		switch (name)
		{
			case "idle": case "run": case "runLeft": case "runRight": case "climbHang": case "climbJog":
			case "balance": case "balanceLowLeft": case "balanceLowRight": case "balanceHighLeft": case "balanceHighRight":
				// Steady states loop. Falls and climbUp hold their last frame, and hits and the
				// climb intro play once. The default, 0.8 s played once, covers runRoll, runJump
				// and climbJump.
				return SceneKit.Clip(name, 0.8f, WrapMode.Loop);
			case "balanceFallLeft": case "balanceFallRight": case "climbFall":
				return SceneKit.Clip(name, 1f, WrapMode.ClampForever);
			case "runHitLow": return SceneKit.Clip(name, 1.5f, WrapMode.Once);
			case "runHit": case "climbIntro": return SceneKit.Clip(name, 1f, WrapMode.Once);
			case "climbUp": return SceneKit.Clip(name, 1f, WrapMode.ClampForever);
			default: return SceneKit.Clip(name, 0.8f, WrapMode.Once);
		}
	}

	[Scene("Uncharted")]
	static void Build()
	{
		// Managers that live beside the games.
		GameObject managers = SceneKit.Obj("Managers");
		GameObject ui = SceneKit.Obj("UI Root");
		PanelManager panels = SceneKit.Add<PanelManager>("PanelManager", ui);
		List<PanelManager.PanelInfo> panelList = new List<PanelManager.PanelInfo>();
		foreach (string n in new[] { "UNCFadeOut", "UNCMenu", "UNCGUI", "UNCCZIntro", "UNCPause", "UNCCZ1GUI", "UNCCZ2GUI", "UNCScoreSummary" })
			panelList.Add(new PanelManager.PanelInfo { name = n, containers = new[] { Container(n, ui, 0.5f) } });
		panels.panels = panelList.ToArray();
		SceneKit.Add<InputManager>("InputManager");
		TokenManager tokens = SceneKit.Add<TokenManager>("TokenManager");
		tokens.extraLifeButton = Boost("ExtraLifeButton", ui);
		tokens.superOrbsButton = Boost("SuperOrbsButton", ui);
		SceneKit.Add<MusicHandler>("MusicHandler");
		SceneKit.Add<SpecialPowerManager>("SpecialPowerManager").maxSpecialPower = 3;
		TutorialPanelManager tutorials = SceneKit.Add<TutorialPanelManager>("TutorialPanelManager", ui);
		// Child names are the tutorial IDs used later: 05 by the climb wall, 06 by CZ1 and 04 by
		// CZ2.
		foreach (string id in new[] { "UNCTutorial04", "UNCTutorial05", "UNCTutorial06" }) SceneKit.Obj(id, tutorials.gameObject);
		SceneKit.Add<TouchInputHandler>("TouchInput", ui).isGenericEventHandler = true;
		MissionController missions = SceneKit.Add<MissionController>("MissionController", ui);
		GameObject missionBranch = SceneKit.Obj("Missions", missions.gameObject);
		Set(missions, "missionLabels", new[] { SceneKit.Add<UILabel>("Mission1", missionBranch), SceneKit.Add<UILabel>("Mission2", missionBranch) });
		Set(missions, "missionGUIBranch", missionBranch);
		Set(missions, "gameCategory", AchievementCategory.UNC);
		SceneKit.Add<UNCScoreManager>("UNCScoreManager");
		Add<UNCTimeScaleController>(managers);
		Add<UNCTemplePistonShared>(managers);
		Add<UNCGamePlayerStrafeManager>(managers);
		UNCGamePickUpTrackerManager trackers = Add<UNCGamePickUpTrackerManager>(managers);
		List<AchievementInfo> infos = new List<AchievementInfo>();
		// Counts 20 coins or 5 orbs in a row; Counter also adds each ID to infos.
		trackers.coinsInRowTracker = new UNCGamePickUpTracker { achievement = Counter(managers, infos, "UNC_COINS_IN_A_ROW", 20) };
		trackers.czInRowTracker = new UNCGamePickUpTracker { achievement = Counter(managers, infos, "UNC_ORBS_IN_A_ROW", 5) };
		foreach (string id in new[] { "UNC_PERFECT_BALANCE", "UNC_RECOVER_BALANCE", "UNC_TEMPLE_DEPTH", "UNC_CZ1_NOT_LOW", "UNC_CZ2_ALL_COINS", "UNC_PLAY_BOTH_MINIGAMES", "UNC_VISIT_ALL" }) infos.Add(Info(id));
		AchievementManager achievementManager = SceneKit.Add<AchievementManager>("AchievementManager");
		CheckBoolsAchievement visitAll = Add<CheckBoolsAchievement>(managers);
		visitAll.achievementID = "UNC_VISIT_ALL";
		// Each entry is "UNC_VISITED_" plus a piece's object name, as Visit builds it; renaming a
		// piece or a bool breaks the pairing.
		visitAll.bools = new[] { "UNC_VISITED_JungleEnter", "UNC_VISITED_TempleEnter", "UNC_VISITED_ClimbEnter", "UNC_VISITED_BalanceBeam" };
		achievementManager.flurryEvent = Flurry<FlurryEventParams>(achievementManager.gameObject, "Achievement Unlocked");
		achievementManager.achievementPopUp = SceneKit.PopUp(ui);

		UNCGameAudioManager audio = Add<UNCGameAudioManager>(SceneKit.Obj("Audio", managers));
		Add<UNCAudioHelper>(audio.gameObject);
		// Gives every public BaseSFX field on the audio manager a sound named after that field.
		foreach (FieldInfo f in typeof(UNCGameAudioManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.FieldType == typeof(BaseSFX)) f.SetValue(audio, Sfx(f.Name, audio.gameObject));

		// The player: one drake root that every segment's player moves.
		GameObject game = SceneKit.Obj("UNCGame");
		UNCGame uncGame = Add<UNCGame>(game);
		GameObject drake = SceneKit.Obj("Drake", game);
		Box(drake, new Vector3(1f, 2f, 1f), false);
		Rigidbody body = Add<Rigidbody>(drake);
		// Kinematic and without gravity, so the players' scripts move the drake rather than
		// physics. Unity needs a Rigidbody on one side to report contacts between colliders.
		body.isKinematic = true;
		body.useGravity = false;
		List<AnimationClip> clips = new List<AnimationClip>();
		foreach (string n in playerClips) clips.Add(PlayerClip(n));
		clips.Add(SceneKit.Clip("ResetHip", 0.1f, WrapMode.Once));
		Animation drakeAnimation = SceneKit.Anim(drake, clips.ToArray());
		UNCGamePlayerAnimation playerAnimation = Add<UNCGamePlayerAnimation>(drake);
		playerAnimation.drakeAnimation = drakeAnimation;
		for (int i = 0; i < playerClips.Length; i++)
		{
			// Layers run from 1 to 21 in list order. ResetHip is appended after the list, so it
			// gets no PlayerAnimation and no layer here.
			UNCGamePlayerAnimation.PlayerAnimation pa = new UNCGamePlayerAnimation.PlayerAnimation(drakeAnimation) { animationName = playerClips[i], layer = i + 1 };
			// GetField returns null for a name the type lacks, so a clip name with no matching
			// public field throws here.
			typeof(UNCGamePlayerAnimation).GetField(playerClips[i]).SetValue(playerAnimation, pa);
		}
		UNCGamePlayerStepManager steps = Add<UNCGamePlayerStepManager>(drake);
		// Indexes into the clip list: 1 is "run" and 8 is "balance", and ResetHip sits after them
		// all at 21. Steps at frames 6 and 18 of a 24-frame cycle put the two footfalls half a
		// cycle apart.
		steps.run = new UNCGamePlayerStepManager.StepInfo { clip = clips[1], lengthInFrames = 24, stepFrames = new float[] { 6f, 18f } };
		steps.balance = new UNCGamePlayerStepManager.StepInfo { clip = clips[8], lengthInFrames = 24, stepFrames = new float[] { 6f, 18f } };

		GameObject anchors = SceneKit.Obj("Anchors", game);
		UNCGamePlayerRun runner = Add<UNCGamePlayerRun>(drake);
		runner.drakeRoot = drake.transform;
		runner.playerAnchor = SceneKit.Obj("RunAnchor", anchors).transform;

		// Pools, filled by the pool manager when the scene starts.
		GameObject prefabs = SceneKit.Obj("Prefabs");
		// Inactive, so the templates under it neither show nor run.
		prefabs.SetActive(false);
		GameObject pools = SceneKit.Obj("Pools");
		// Puts the pool holder 100 units below the track.
		pools.transform.position = new Vector3(0f, -100f, 0f);
		Add<UNCPoolManager>(pools);
		UNCCoinPool coinPool = Add<UNCCoinPool>(pools);
		Set(coinPool, "coinPoolPartPrefab", Part<UNCCoinPoolPart>("Coin", prefabs));
		Set(coinPool, "prepopulatedPoolNumber", 60);
		Set(Add<UNCStatuePool>(pools), "statuePoolPartPrefab", Part<UNCStatuePoolPart>("Statue", prefabs));
		UNCCZOrbPoolPart orb = Part<UNCCZOrbPoolPart>("Orb", prefabs);
		orb.mySuperParticleSystem = Add<ParticleSystem>(SceneKit.Obj("SuperParticles", orb.gameObject));
		orb.superVisual = Add<MeshRenderer>(SceneKit.Obj("SuperVisual", orb.gameObject));
		orb.superHalo = SceneKit.Obj("SuperHalo", orb.gameObject);
		UNCCZOrbPool orbPool = Add<UNCCZOrbPool>(pools);
		Set(orbPool, "orbPoolPartPrefab", orb);
		Set(orbPool, "prepopulatedPoolNumber", 20);
		UNCRunObstacleChooserPool chooserPool = Add<UNCRunObstacleChooserPool>(pools);
		Set(chooserPool, "player", runner);
		Set(chooserPool, "runObstacleChooserPrefab", Chooser(prefabs));
		Set(chooserPool, "prepopulatedPoolNumber", 12);
		UNCTemplePistonTrapPool trapPool = Add<UNCTemplePistonTrapPool>(pools);
		// Zero until the temple section gives the pool a template; the count is raised to 4 there.
		Set(trapPool, "prepopulatedPoolNumber", 0);

		// The track: the controller keeps the window of pieces, each piece a box with a path.
		GameObject track = SceneKit.Obj("ModuleController", game);
		UNCGameModuleController controller = Add<UNCGameModuleController>(track);
		UNCCameraShared cameraShared = Add<UNCCameraShared>(SceneKit.Obj("CameraShared", game));
		Set(cameraShared, "startLookAt", At("StartLookAt", game, 0f, 1f, 10f).transform);
		GameObject gameCamera = SceneKit.Obj("GameCamera");
		Camera camera = Add<Camera>(gameCamera);
		UNCCameraControllerRun runCamera = CameraControl<UNCCameraControllerRun>("RunCamera", game, camera, cameraShared);
		UNCCameraSetup cameraSetup = Add<UNCCameraSetup>(gameCamera);
		Set(cameraSetup, "pos", At("CameraStart", game, 0f, 3f, -6f).transform);
		Set(cameraSetup, "lookAt", cameraShared.transform);
		Set(cameraSetup, "shared", cameraShared);

		List<UNCGameModuleBase> modules = new List<UNCGameModuleBase>();
		List<UNCRunObstacleSet> sets = new List<UNCRunObstacleSet>();

		UNCGameModuleCategory jungle = Add<UNCGameModuleCategory>(SceneKit.Obj("Jungle", game));
		UNCRunModuleTier jungleTier = Add<UNCRunModuleTier>(SceneKit.Obj("JungleTier0", jungle.gameObject));
		UNCGameModuleRunEnter jungleEnter = RunPiece<UNCGameModuleRunEnter>("JungleEnter", track, jungle, 20f, runner, runCamera, modules);
		Set(jungleEnter, "visitAllAchivementTrigger", Visit(jungleEnter.gameObject, visitAll));
		UNCGameModuleRun run1 = RunPiece<UNCGameModuleRun>("JungleRun1", track, jungle, 30f, runner, runCamera, modules);
		UNCGameModuleRunExit jungleExit = RunPiece<UNCGameModuleRunExit>("JungleExit", track, jungle, 20f, runner, runCamera, modules);
		Set(jungleTier, "modules", new UNCGameModuleBase[] { run1 });
		Set(jungleTier, "obstacleSetsNormal", new[] { ObstacleSet("ObstacleSet", game, sets) });
		Set(jungleTier, "obstacleSetsTurn", new UNCRunObstacleSet[0]);
		Set(jungle, "tiers", new UNCGameModuleTier[] { jungleTier });
		Set(jungle, "exitModule", jungleExit);
		// Exactly one run piece between the jungle's enter and exit.
		Set(jungle, "minModules", 1);
		Set(jungle, "maxModules", 1);

		// The orb tutorial piece, which follows the jungle until the tutorial has been seen.
		UNCGameModuleCategory czCategory = Add<UNCGameModuleCategory>(SceneKit.Obj("OrbTutorial", game));
		UNCGameModuleTier czTier = Add<UNCGameModuleTier>(SceneKit.Obj("OrbTutorialTier0", czCategory.gameObject));
		UNCGameModuleCZ czModule = RunPiece<UNCGameModuleCZ>("OrbTutorialRun", track, czCategory, 30f, runner, runCamera, modules);
		// Set after RunPiece returns, so this list replaces any empty one RunPiece gave.
		Set(czModule, "pickUpControllers", new[] { PickUps("OrbTutorialPickUps", czModule.gameObject, 30f, 5, true) });
		UNCGameModuleCZExit czExit = RunPiece<UNCGameModuleCZExit>("OrbTutorialExit", track, czCategory, 20f, runner, runCamera, modules);
		GameObject flashTrigger = At("FlashTrigger", czModule.gameObject, 0f, 0f, 5f);
		Box(flashTrigger, new Vector3(6f, 2f, 1f), true);
		Add<UNCFlashTrigger>(flashTrigger);
		UNCFlashManager flash = SceneKit.Add<UNCFlashManager>("SpecialButtonFlash", ui);
		Set(flash, "flashUI", SceneKit.Add<UISprite>("SpecialButtonFlashWidget", flash.gameObject));
		Set(flash, "flashSpeed", 0.1f);
		Set(flash, "useTime", true);
		Set(flash, "flashTime", 3f);
		Set(czTier, "modules", new UNCGameModuleBase[] { czModule });
		Set(czCategory, "tiers", new UNCGameModuleTier[] { czTier });
		Set(czCategory, "exitModule", czExit);
		Set(jungleExit, "czTutorialModule", czModule);

		// The temple: piston traps close as the runner nears them.
		UNCGamePlayerTemple templeRunner = Add<UNCGamePlayerTemple>(drake);
		templeRunner.drakeRoot = drake.transform;
		templeRunner.playerAnchor = SceneKit.Obj("TempleAnchor", anchors).transform;
		Set(trapPool, "player", templeRunner);
		Set(trapPool, "templePistonTrapPrefab", Trap(prefabs));
		// Set only once the pool has a template.
		Set(trapPool, "prepopulatedPoolNumber", 4);
		UNCCameraControllerTemple templeCamera = CameraControl<UNCCameraControllerTemple>("TempleCamera", game, camera, cameraShared);
		UNCGameModuleCategory temple = Add<UNCGameModuleCategory>(SceneKit.Obj("Temple", game));
		UncTempleModuleTier templeTier = Add<UncTempleModuleTier>(SceneKit.Obj("TempleTier0", temple.gameObject));
		Set(templeTier, "minDistanceTraps", 10f);
		Set(templeTier, "trapActivationRange", 12f);
		Set(templeTier, "minOpenSpacesInTraps", 3);
		Set(templeTier, "maxOpenSpacesInTraps", 5);
		UNCGameModuleTempleEnter templeEnter = Add<UNCGameModuleTempleEnter>(SceneKit.Obj("TempleEnter", track));
		templeEnter.category = temple;
		// The jungle path covers 0–10 and the temple path 10–20, so one starts where the other
		// ends; the camera paths use the same ranges. Each call adds its own Spline child.
		Set(templeEnter, "jungleSpline", Path(templeEnter.gameObject, 10f));
		Set(templeEnter, "templeSpline", PathFrom(templeEnter.gameObject, 10f, 20f));
		Set(templeEnter, "cameraJungleSpline", Path(templeEnter.gameObject, 10f));
		Set(templeEnter, "cameraTempleSpline", PathFrom(templeEnter.gameObject, 10f, 20f));
		Set(templeEnter, "playerControl", templeRunner);
		Set(templeEnter, "cameraControl", templeCamera);
		Set(templeEnter, "visitAllAchivementTrigger", Visit(templeEnter.gameObject, visitAll));
		Set(templeEnter, "pickUpControllers", new UNCPickUpController[0]);
		modules.Add(templeEnter);
		UNCGameModuleTemple templeRun = Add<UNCGameModuleTemple>(SceneKit.Obj("TempleRun", track));
		templeRun.category = temple;
		Set(templeRun, "spline", Path(templeRun.gameObject, 40f));
		Set(templeRun, "playerControl", templeRunner);
		Set(templeRun, "cameraControl", templeCamera);
		// Spawns at 15 and 30 on the 40-long run are 15 apart, more than the tier's 10 minimum
		// trap distance.
		Set(templeRun, "pistonTrapSpawns", new[] { Add<UNCTemplePistonTrapSpawn>(At("PistonTrapSpawn_00", templeRun.gameObject, 0f, 0f, 15f)), Add<UNCTemplePistonTrapSpawn>(At("PistonTrapSpawn_01", templeRun.gameObject, 0f, 0f, 30f)) });
		modules.Add(templeRun);
		UNCGameModuleTempleExit templeExit = Add<UNCGameModuleTempleExit>(SceneKit.Obj("TempleExit", track));
		templeExit.category = temple;
		Set(templeExit, "templeSpline", Path(templeExit.gameObject, 10f));
		Set(templeExit, "jungleSpline", PathFrom(templeExit.gameObject, 10f, 20f));
		Set(templeExit, "playerControl", templeRunner);
		Set(templeExit, "cameraControl", templeCamera);
		ProgressAchievement templeDepth = Add<ProgressAchievement>(templeExit.gameObject);
		templeDepth.achievementID = "UNC_TEMPLE_DEPTH";
		Set(templeExit, "achievement", templeDepth);
		Set(templeExit, "achivementOnTier", 3);
		modules.Add(templeExit);
		Set(templeTier, "modules", new UNCGameModuleBase[] { templeRun });
		Set(temple, "tiers", new UNCGameModuleTier[] { templeTier });
		Set(temple, "exitModule", templeExit);
		Set(temple, "minModules", 1);
		Set(temple, "maxModules", 1);

		// The climb: three holds one above the other, swiped up from one to the next.
		UNCGamePlayerClimb climber = Add<UNCGamePlayerClimb>(drake);
		climber.drakeRoot = drake.transform;
		climber.playerAnchor = SceneKit.Obj("ClimbAnchor", anchors).transform;
		Set(climber, "cameraTargets", SceneKit.Obj("ClimbCameraTargets", anchors).transform);
		Set(climber, "inputOkTimeBeforeLanding", 0.2f);
		UNCCameraControllerClimb climbCamera = CameraControl<UNCCameraControllerClimb>("ClimbCamera", game, camera, cameraShared);
		// Must come after CameraControl, which creates cameraTargets; these four targets are
		// placed under it.
		foreach (string n in new[] { "positionInEnter", "lookAtInEnter", "positionInExit", "lookAtInExit" }) Set(climbCamera, n, SceneKit.Obj(n, climbCamera.cameraTargets.gameObject).transform);
		UNCGameModuleCategory climbCategory = Add<UNCGameModuleCategory>(SceneKit.Obj("Climb", game));
		UNCClimbModuleTier climbTier = Add<UNCClimbModuleTier>(SceneKit.Obj("ClimbTier0", climbCategory.gameObject));
		UNCGameModuleClimbEnter climbEnter = Add<UNCGameModuleClimbEnter>(SceneKit.Obj("ClimbEnter", track));
		climbEnter.category = climbCategory;
		Set(climbEnter, "playerControl", climber);
		Set(climbEnter, "cameraControl", climbCamera);
		Set(climbEnter, "spline", Path(climbEnter.gameObject, 10f));
		// The jump path carries on from 10 to 12, and NextPosition sits at its end.
		Set(climbEnter, "jumpSpline", PathFrom(climbEnter.gameObject, 10f, 12f));
		Set(climbEnter, "nextPosition", At("NextPosition", climbEnter.gameObject, 0f, 0f, 12f).transform);
		Set(climbEnter, "visitAllAchivementTrigger", Visit(climbEnter.gameObject, visitAll));
		modules.Add(climbEnter);
		UNCGameModuleClimb climbWall = Add<UNCGameModuleClimb>(SceneKit.Obj("ClimbWall", track));
		climbWall.category = climbCategory;
		Set(climbWall, "playerControl", climber);
		Set(climbWall, "cameraControl", climbCamera);
		Set(climbWall, "tutorialID", "UNCTutorial05");
		// At height 6, the height of the top hold.
		Set(climbWall, "nextPosition", At("NextPosition", climbWall.gameObject, 0f, 6f, 0f).transform);
		Set(climbWall, "waterfallAudioPosition", SceneKit.Obj("WaterfallAudioPosition", climbWall.gameObject).transform);
		Set(climbWall, "freeCoins", new UNCPickUpCoin[0]);
		Set(climbWall, "randomObjects", new GameObject[0]);
		climbWall.climbNodes = new[] { Hold("Node_00", climbWall.gameObject, 0f, climber), Hold("Node_01", climbWall.gameObject, 3f, climber), Hold("Node_02", climbWall.gameObject, 6f, climber) };
		// A falling rock over the middle hold, set off by grabbing it: it hits a climber who stays there.
		GameObject dangerRoot = SceneKit.Obj("ClimbDangers", climbWall.gameObject);
		Set(Add<UNCDangerName>(dangerRoot), "player", climber);
		// At z −0.5, the same depth as each hold's player anchor, so the rock is in the climber's
		// plane.
		UNCClimbDangerFalling rock = Add<UNCClimbDangerFalling>(At("Danger", dangerRoot, 0f, 4f, -0.5f));
		Set(rock, "rock", SceneKit.Obj("Rock", rock.gameObject).transform);
		Set(rock, "warningSystems", new[] { Add<ParticleSystem>(SceneKit.Obj("Warning", rock.gameObject)) });
		// The 1.5 s warning is shorter than the 2 s a hold stays stable after it is grabbed.
		Set(rock, "warningTime", 1.5f);
		rock.player = climber;
		rock.activatedByNodes = new UNCClimbNode[0];
		climbWall.dangers = new[] { rock };
		// Only the middle hold, at height 3, sets off the rock that hangs at height 4 above it.
		climbWall.climbNodes[1].activatesDangers = new[] { rock };
		Set(climbTier, "dangerFill", 1f);
		// Stops before the last hold, so Node_02 at the top keeps the empty successor list Hold
		// gave it. Each lower hold leads only to the one straight above it, reached by an upward
		// swipe.
		for (int i = 0; i < 2; i++)
		{
			climbWall.climbNodes[i].climbableNodes = new[] { climbWall.climbNodes[i + 1] };
			climbWall.climbNodes[i].climbableNodeTargetVectors = new[] { Vector2.up };
		}
		Set(climbWall, "startNode", climbWall.climbNodes[0]);
		GameObject graph = SceneKit.Obj("ClimbGraph", climbWall.gameObject);
		// Holds stand 3 apart, so a pair distance of 3.5 joins neighbours but never the two holds
		// 6 apart.
		Add<UNCConnectNodes>(graph).pairDistance = 3.5f;
		for (int i = 0; i < 3; i++)
		{
			// Spawn heights 0, 3 and 6 match the holds they are given.
			UNCClimbNodeSpawn spawn = Add<UNCClimbNodeSpawn>(At("NodeSpawn", graph, 0f, 3f * i, 0f));
			spawn.player = climber;
			spawn.spawned = climbWall.climbNodes[i];
		}
		Add<UNCClimbNodeDangerPairer>(climbWall.gameObject);
		modules.Add(climbWall);
		UNCGameModuleClimbExit climbExit = Add<UNCGameModuleClimbExit>(SceneKit.Obj("ClimbExit", track));
		climbExit.category = climbCategory;
		Set(climbExit, "playerControl", climber);
		Set(climbExit, "cameraControl", climbCamera);
		Set(climbExit, "spline", Path(climbExit.gameObject, 10f));
		Set(climbExit, "accelerationTime", 2f);
		modules.Add(climbExit);
		Set(climbTier, "modules", new UNCGameModuleBase[] { climbWall });
		Set(climbCategory, "tiers", new UNCGameModuleTier[] { climbTier });
		Set(climbCategory, "exitModule", climbExit);
		Set(climbCategory, "minModules", 1);
		Set(climbCategory, "maxModules", 1);

		// The balance: a beam over the river, held level by tilting against the wind.
		UNCGamePlayerBalance balancer = Add<UNCGamePlayerBalance>(drake);
		Set(balancer, "drakeRoot", drake.transform);
		balancer.playerAnchor = SceneKit.Obj("BalanceAnchor", anchors).transform;
		Set(balancer, "cameraTarget", SceneKit.Obj("BalanceCameraTarget", anchors).transform);
		Set(balancer, "cameraTiltMax", new Vector3(0f, 0f, 10f));
		Set(balancer, "instaKillTilt", 1.5f);
		Set(balancer, "perfectBalanceAchievement", "UNC_PERFECT_BALANCE");
		Set(balancer, "recoverBalanceAchievement", "UNC_RECOVER_BALANCE");
		balancer.runSpeedInOut = 10f;
		UNCCameraControllerBalance balanceCamera = CameraControl<UNCCameraControllerBalance>("BalanceCamera", game, camera, cameraShared);
		UNCBalanceCategory balanceCategory = Add<UNCBalanceCategory>(SceneKit.Obj("Balance", game));
		UNCBalanceModuleTier balanceTier = Add<UNCBalanceModuleTier>(SceneKit.Obj("BalanceTier0", balanceCategory.gameObject));
		UNCBalanceBlowZone blowZone = Add<UNCBalanceBlowZone>(SceneKit.Obj("BlowZone", balanceTier.gameObject));
		Set(blowZone, "playerControl", balancer);
		Set(blowZone, "minStrenght", 0.1f);
		Set(blowZone, "maxStrenght", 0.2f);
		Set(balanceTier, "playerControl", balancer);
		Set(balanceTier, "blowZones", new[] { blowZone });
		Set(balanceTier, "runSpeed", 5f);
		UNCBalanceModuleCombined beam = Add<UNCBalanceModuleCombined>(SceneKit.Obj("BalanceBeam", track));
		beam.category = balanceCategory;
		Set(beam, "playerControl", balancer);
		Set(beam, "cameraControl", balanceCamera);
		Set(beam, "visitAllAchivementTrigger", Visit(beam.gameObject, visitAll));
		Set(beam, "RiverSoundPosition", SceneKit.Obj("RiverSoundPosition", beam.gameObject).transform);
		// Three consecutive paths: enter 0–10, balance 10–30, exit 30–40.
		Set(beam, "enterSpline", Path(beam.gameObject, 10f));
		Set(beam, "balanceSpline", PathFrom(beam.gameObject, 10f, 30f));
		Set(beam, "exitSpline", PathFrom(beam.gameObject, 30f, 40f));
		// The beam is also its own category's exit module, so its successors are set on it
		// directly.
		beam.possibleSuccessors = new UNCGameModuleBase[] { templeEnter, climbEnter };
		modules.Add(beam);
		Set(balanceTier, "modules", new UNCGameModuleBase[] { beam });
		Set(balanceCategory, "tiers", new UNCGameModuleTier[] { balanceTier });
		Set(balanceCategory, "exitModule", beam);

		DeathInformationContainer deathInfo = Add<DeathInformationContainer>(SceneKit.Obj("DeathInformation", game));
		Set(deathInfo, "moduleController", controller);
		Set(deathInfo, "jungle", jungle);
		Set(deathInfo, "temple", temple);
		Set(deathInfo, "climb", climbCategory);
		Set(deathInfo, "balance", balanceCategory);
		Set(deathInfo, "deathInfoFlurryEvent", Flurry<FlurryEventParams>(deathInfo.gameObject, "UNC Death"));

		// The loop of the run. The jungle and the orb tutorial lead to the temple, the climb or
		// the beam. The temple and the climb return to the jungle, and the beam leads on to the
		// temple or the climb.
		Set(jungleExit, "possibleSuccessors", new UNCGameModuleBase[] { templeEnter, climbEnter, beam });
		Set(czExit, "possibleSuccessors", new UNCGameModuleBase[] { templeEnter, climbEnter, beam });
		Set(templeExit, "possibleSuccessors", new UNCGameModuleBase[] { jungleEnter });
		Set(climbExit, "possibleSuccessors", new UNCGameModuleBase[] { jungleEnter });

		Set(controller, "possibleStartingModules", new UNCGameModuleBase[] { jungleEnter });
		Set(controller, "allModules", modules.ToArray());
		Set(controller, "player", drake.transform);
		UNCResetTransform resetDrake = Add<UNCResetTransform>(drake);
		Set(controller, "cameraTargetsShared", cameraShared);
		Set(controller, "deathFlurryEvent", Flurry<FlurryEventParams>(track, "UNC Death Module"));



		// The main run.
		Set(uncGame, "renderSettings", new RenderValues());
		Set(uncGame, "gameCamera", gameCamera);
		Set(uncGame, "countdownTransitionAnimations", new Animation[0]);
		Set(uncGame, "onGameStartFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventBase>(game, "UNC Game Start") });
		Set(uncGame, "onGameEndFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventBase>(game, "UNC Game End") });

		// The minigames, each far from the track and from the other.
		CheckBoolsAchievement playedBoth = Add<CheckBoolsAchievement>(managers);
		playedBoth.achievementID = "UNC_PLAY_BOTH_MINIGAMES";
		playedBoth.bools = new[] { "UNCCZ1_Played", "UNCCZ2_Played" };
		UNCCZ1 cz1 = BuildCZ1(ui, playedBoth);
		UNCCZ2 cz2 = BuildCZ2(playedBoth, Counter(managers, infos, "UNC_CZ2_BOUNCES", 5));

		// The level flow.
		GameObject level = SceneKit.Obj("UNCGameManager");
		UNCGameManager gm = Add<UNCGameManager>(level);
		// Reaches every UNCGamePlayer component on the drake, so it must run after the run,
		// temple, climb and balance players are added.
		foreach (UNCGamePlayer player in drake.GetComponents<UNCGamePlayer>()) Set(player, "gameManager", gm);
		GameObject intro = SceneKit.Obj("IntroModule", level);
		Set(gm, "introModule", intro);
		Set(gm, "introScene", SceneKit.Anim(intro, SceneKit.Clip("Intro", 2f), SceneKit.Clip("IntroLoop", 2f, WrapMode.Loop), SceneKit.Clip("IntroEscape", 3f)));
		Set(gm, "introAnimName", "Intro");
		Set(gm, "introLoopName", "IntroLoop");
		Set(gm, "introEscapeName", "IntroEscape");
		Set(gm, "music", SceneKit.Sound("UNCMusic", 60f));
		Set(gm, "czMusic", SceneKit.Sound("UNCCZMusic", 60f));
		Set(gm, "subGames", new GameBase[] { uncGame, cz1, cz2 });
		Set(gm, "initialBlack", SceneKit.Add<UISprite>("InitialBlack", ui).gameObject.AddComponent<TweenColor>());
		Set(gm, "seesAllCamera", Add<Camera>(SceneKit.Obj("SeesAllCamera", level)));
		Set(gm, "microphone", Add<AudioListener>(SceneKit.Obj("Microphone", level)));
		Set(gm, "microphoneSetIntro", SceneKit.Obj("MicrophoneIntro", level).transform);
		// Placed under the drake, so this listener spot moves with the player.
		Set(gm, "microphoneSetGame", SceneKit.Obj("MicrophoneGame", drake).transform);
		Set(gm, "microphoneSetCZ1", SceneKit.Obj("MicrophoneCZ1", level).transform);
		Set(gm, "microphoneSetCZ2", SceneKit.Obj("MicrophoneCZ2", level).transform);
		// Read after the BaseSFX loop near the top of Build, which is what gives the audio
		// manager's sound fields their values here.
		Set(gm, "escapeSound", audio.mercSighting);
		Set(gm, "loadingTweener", SceneKit.Add<UISprite>("Loading", ui).gameObject.AddComponent<TweenAlpha>());
		Set(gm, "respawnFlurryEvent", Flurry<FlurryEventBase>(level, "UNC Respawn"));
		Set(gm, "extraLifePowerPanel", Container("ExtraLifePowerPanel", ui, 0.5f));
		Set(gm, "extraLifePowerPanelDuration", 1f);
		Set(gm, "characterSprite", SceneKit.Add<UISprite>("CharacterSprite", ui));
		// Paired by index with the sprite IDs: CZ1Atlas with Kat and CZ2Atlas with Clank.
		Set(gm, "characterSpriteAtlases", new UIAtlas[] { Add<UIAtlas>(SceneKit.Obj("CZ1Atlas", level)), Add<UIAtlas>(SceneKit.Obj("CZ2Atlas", level)) });
		Set(gm, "characterSpriteIDs", new[] { "Kat", "Clank" });
		Set(gm, "bubble", SceneKit.Anim(SceneKit.Obj("Bubble", level), SceneKit.Clip("BubbleIdle", 1f, WrapMode.Loop), SceneKit.Clip("BubbleContract", 0.5f, WrapMode.ClampForever)));
		Set(gm, "bubbleIdleName", "BubbleIdle");
		Set(gm, "bubbleContractName", "BubbleContract");
		Set(gm, "bubbleIdleTime", 1f);
		Set(gm, "hideMissionOnStartDelay", 2f);

		// Assigned last so the list also holds the UNC_CZ2_BOUNCES entry that Counter adds while
		// the minigames are built; set any earlier, that achievement would be left out.
		achievementManager.achievements = infos.ToArray();
	}

	/// <summary>The piece's visit, one of the bools of the visit-every-area achievement.</summary>
	static AchievementBoolTrigger Visit(GameObject piece, CheckBoolsAchievement visitAll)
	{
		AchievementBoolTrigger t = Add<AchievementBoolTrigger>(piece);
		Set(t, "achievement", visitAll);
		// The bool name is built from the piece's object name. JungleEnter, TempleEnter,
		// ClimbEnter and BalanceBeam must keep those names to match the bools on visitAll.
		Set(t, "boolToSet", "UNC_VISITED_" + piece.name);
		return t;
	}

	static AchievementInfo Info(string id) { return Achievement(id, AchievementCategory.UNC); }

	/// <summary>
	/// Adds the ID to infos as well as making the counter, so the final achievement list includes
	/// it.
	/// </summary>
	static IncrementalAchievement Counter(GameObject go, List<AchievementInfo> infos, string id, int countToUnlock)
	{
		infos.Add(Info(id));
		return SceneKit.Counter(go, id, countToUnlock);
	}

	/// <summary>Every Transform or GameObject field still empty gets a child object of its own name.</summary>
	static T Fill<T>(T c) where T : Component
	{
		// Walks from the concrete type up to MonoBehaviour, stopping before it, so the component
		// must derive from MonoBehaviour. DeclaredOnly visits each field once, at the level that
		// declares it, and NonPublic reaches private fields too.
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (f.GetValue(c) == null)
				{
					if (f.FieldType == typeof(Transform)) f.SetValue(c, SceneKit.Obj(f.Name, c.gameObject).transform);
					else if (f.FieldType == typeof(GameObject)) f.SetValue(c, SceneKit.Obj(f.Name, c.gameObject));
				}
		return c;
	}

	/// <summary>An Animation holding a blank clip for each name, set into the clip-name fields too.</summary>
	static Animation Clips(GameObject go, Component owner, float length, params string[] nameFields)
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		foreach (string field in nameFields)
		{
			// Turns a field name into its clip name: "katAirIdleName" gives "KatAirIdle", and
			// "bounce0Name" gives "Bounce0". Every "Name" in the field is removed, not only the
			// suffix, and the field name must not be empty.
			string clipName = char.ToUpper(field[0]) + field.Substring(1).Replace("Name", "");
			Set(owner, field, clipName);
			// Names containing Idle or Hover loop; all others play once.
			clips.Add(SceneKit.Clip(clipName, length, clipName.Contains("Idle") || clipName.Contains("Hover") ? WrapMode.Loop : WrapMode.Once));
		}
		return SceneKit.Anim(go, clips.ToArray());
	}

	static UNCPickUpCoin MinigameCoin(string name, GameObject parent)
	{
		GameObject go = SceneKit.Obj(name, parent);
		UNCPickUpCoin coin = Add<UNCPickUpCoin>(go);
		Set(coin, "minigame", true);
		Set(coin, "skipAchievementTracking", true);
		Box(go, Vector3.one * 1.5f, true);
		return coin;
	}

	static UNCGamePickUpTrackerPart TrackerPart(GameObject parent, string achievement, int pickups)
	{
		UNCGamePickUpTrackerPart part = Add<UNCGamePickUpTrackerPart>(SceneKit.Obj("Tracker", parent));
		Set(part, "achievement", achievement);
		part.pickupsInPart = pickups;
		return part;
	}

	/// <summary>CZ1: the flight between two planes, 100 units in 10 s; a swipe flips gravity.</summary>
	static UNCCZ1 BuildCZ1(GameObject ui, CheckBoolsAchievement playedBoth)
	{
		GameObject root = SceneKit.Obj("UNCCZ1");
		// CZ1 at x 1000 and CZ2 at x 2000 keep each minigame far from the track and from the
		// other.
		root.transform.position = new Vector3(1000f, 0f, 0f);
		UNCCZ1 cz1 = Add<UNCCZ1>(root);
		Set(cz1, "renderSettings", new RenderValues());
		Set(cz1, "introDelay", 0.5f);
		cz1.hasPlayedAchievements = new[] { playedBoth };
		cz1.onGameStartFlurryEvents = new FlurryEventBase[] { Flurry<FlurryEventBase>(root, "UNC CZ1 Start") };
		cz1.onGameEndFlurryEvents = new FlurryEventBase[] { Flurry<FlurryEventBase>(root, "UNC CZ1 End") };

		UNCCZ1LogicManager lm = Add<UNCCZ1LogicManager>(SceneKit.Obj("CZ1Logic", root));
		Set(cz1, "miniGameLogic", lm);
		Set(lm, "katAnimation", Clips(SceneKit.Obj("Kat", lm.gameObject), lm, 1f, "katAirIdleName", "katStandIdleName", "katLandName", "katIntroName"));
		Set(lm, "drakeAnimation", Clips(SceneKit.Obj("CZ1Drake", lm.gameObject), lm, 1f, "drakeAirIdleName", "drakeStandIdleName", "drakeLandName", "drakeOutroFromTopName", "drakeOutroFromBottomName"));
		Set(lm, "planeDownAnimation", Clips(SceneKit.Obj("planeDown", lm.gameObject), lm, 0.5f, "planeLandDownName", "planeLandUpName", "planeIdleName"));
		Set(lm, "planeUpAnimation", SceneKit.Anim(SceneKit.Obj("planeUp", lm.gameObject), SceneKit.Clip("PlaneLandDown", 0.5f), SceneKit.Clip("PlaneLandUp", 0.5f), SceneKit.Clip("PlaneIdle", 0.5f, WrapMode.Loop)));
		// Finds the planeDown and planeUp children made just above; renaming either makes Find
		// return null.
		Set(lm, "planeDown", lm.transform.Find("planeDown"));
		Set(lm, "planeUp", lm.transform.Find("planeUp"));
		Set(lm, "spline", Path(lm.gameObject, 100f));
		Set(lm, "miniGameTime", 10f);
		Set(lm, "maxOffset", new Vector3(0f, 10f, 0f));
		Set(lm, "gravityStrength", 20f);
		Set(lm, "numberOfPickUpSections", 2);
		Set(lm, "pickupsSkipTimeBeginning", 1f);
		Set(lm, "pickupsSkipTimeEnd", 1f);
		Set(lm, "sectionChanceToFlipGravity", 0.5f);
		Set(lm, "flipAfterProgressionOfSection", 0.5f);
		Set(lm, "introTime", 2f);
		Set(lm, "drakeIntroTime", 1f);
		Set(lm, "drakeIntroOffset", 0.5f);
		Set(lm, "introCameraTime", 1f);
		Set(lm, "outroTime", 1f);
		Set(lm, "drakeOutroJumpDelay", 0.5f);
		Set(lm, "tutorialID", "UNCTutorial06");
		Set(lm, "fadeFastPanel", Container("CZ1FadeFast", ui, 0.25f));

		UNCCZ1PlayerControl player = Add<UNCCZ1PlayerControl>(SceneKit.Obj("CZ1Player", lm.gameObject));
		GameObject body = SceneKit.Obj("playerCollider", player.gameObject);
		Box(body, new Vector3(2f, 2f, 2f), false);
		Rigidbody rb = Add<Rigidbody>(body);
		rb.isKinematic = true;
		rb.useGravity = false;
		Set(player, "playerCollider", body.transform);
		Set(player, "turnSpeed", 4f);
		Set(lm, "playerControl", Fill(player));
		Set(lm, "cameraControl", Fill(Add<UNCCZ1CameraControl>(SceneKit.Obj("CZ1Camera", lm.gameObject))));
		Set(lm, "trackerNotLow", TrackerPart(lm.gameObject, "UNC_CZ1_NOT_LOW", 0));

		List<UNCCZ1CoinChunk> chunks = new List<UNCCZ1CoinChunk>();
		List<UNCPickUpCoin> coins = new List<UNCPickUpCoin>();
		for (int i = 0; i < 8; i++)
		{
			// The "_00" format gives CoinChunk_00 to CoinChunk_07.
			UNCCZ1CoinChunk chunk = Add<UNCCZ1CoinChunk>(SceneKit.Obj("CoinChunk" + i.ToString("_00"), lm.gameObject));
			// The pair on its two lanes, one above the other: the layout keeps a chunk 1.5 off each plane.
			chunk.upCoin = MinigameCoin("UpCoin", chunk.gameObject);
			// Up and down coins sit 1.5 above and below the chunk, so they are 3 apart.
			chunk.upCoin.transform.localPosition = new Vector3(0f, 1.5f, 0f);
			chunk.downCoin = MinigameCoin("DownCoin", chunk.gameObject);
			chunk.downCoin.transform.localPosition = new Vector3(0f, -1.5f, 0f);
			chunks.Add(chunk);
			coins.Add(chunk.upCoin);
			coins.Add(chunk.downCoin);
		}
		Set(lm, "pickupChunks", chunks.ToArray());
		Set(lm, "pickUps", coins.ToArray());
		// Called last, so only fields that none of the Sets above gave a value get placeholder
		// children.
		Fill(lm);
		return cz1;
	}

	/// <summary>CZ2: Clank bounces from pad to pad, steered by tilt; a fall beside the pads ends it.</summary>
	static UNCCZ2 BuildCZ2(CheckBoolsAchievement playedBoth, IncrementalAchievement bounces)
	{
		GameObject root = SceneKit.Obj("UNCCZ2");
		root.transform.position = new Vector3(2000f, 0f, 0f);
		UNCCZ2 cz2 = Add<UNCCZ2>(root);
		Set(cz2, "renderSettings", new RenderValues());
		Set(cz2, "introDelay", 0.5f);
		cz2.hasPlayedAchievements = new[] { playedBoth };
		cz2.onGameStartFlurryEvents = new FlurryEventBase[] { Flurry<FlurryEventBase>(root, "UNC CZ2 Start") };
		cz2.onGameEndFlurryEvents = new FlurryEventBase[] { Flurry<FlurryEventBase>(root, "UNC CZ2 End") };

		UNCCZ2LogicManager lm = Add<UNCCZ2LogicManager>(SceneKit.Obj("CZ2Logic", root));
		Set(cz2, "miniGameLogic", lm);
		Set(lm, "fadeOutTime", 1f);
		Set(lm, "intro1CutEarly", 0.2f);
		Set(lm, "clankIntroAnimation", Clips(SceneKit.Obj("ClankIntro", lm.gameObject), lm, 1.5f, "clankIntroName"));
		Set(lm, "tutorialID", "UNCTutorial04");
		Set(lm, "bounceAchievement", bounces);

		UNCCZ2PlayerController player = Add<UNCCZ2PlayerController>(SceneKit.Obj("Clank", lm.gameObject));
		Set(player, "maxHeight", 20f);
		Set(player, "gravityStrength", 20f);
		Set(player, "maxJumpVelocity", 30f);
		Set(player, "maxFallVelocity", -30f);
		Set(player, "floatTime", 0.5f);
		Box(player.gameObject, new Vector3(1f, 2f, 1f), false);
		Rigidbody rb = Add<Rigidbody>(player.gameObject);
		rb.isKinematic = true;
		rb.useGravity = false;
		Animation clank = Clips(SceneKit.Obj("ClankArt", player.gameObject), player, 0.5f, "bounceName", "hoverName", "fallName", "riseName");
		Set(player, "drakeClankAnimation", clank);
		Set(player, "artRoot", clank.transform);
		Set(lm, "drakeClankAnimation", clank);
		Set(lm, "introName", "Intro");
		Set(lm, "fallName", "Fall");
		Set(lm, "playerController", player);

		UNCCZ2CameraController camera = Add<UNCCZ2CameraController>(SceneKit.Obj("CZ2Camera", lm.gameObject));
		Set(camera, "targetTransform", player.transform);
		// The start height of 25 lies above the 20 max height.
		Set(camera, "startHeight", 25f);
		Set(camera, "minHeight", 5f);
		Set(camera, "maxHeight", 20f);
		Set(lm, "cameraController", Fill(camera));

		List<UNCCZ2Platform> platforms = new List<UNCCZ2Platform>();
		foreach (float x in new[] { 0f, 4f, 8f })
		{
			// Object names come from the float: Platform0, Platform4, Platform8.
			UNCCZ2Platform pad = Add<UNCCZ2Platform>(At("Platform" + x, lm.gameObject, x, 0f, 0f));
			// Radii grow by 0.25 from 1 to 2, one radius per pad stage.
			pad.radius0 = 1f; pad.radius1 = 1.25f; pad.radius2 = 1.5f; pad.radius3 = 1.75f; pad.radius4 = 2f;
			Set(pad, "moveTime", 1f);
			// Stage 0 alone has a bounce clip; stages 1 to 4 have only idle and death.
			Set(pad, "pad0Animation", Clips(SceneKit.Obj("Pad0", pad.gameObject), pad, 0.5f, "bounce0Name", "idle0Name", "death0Name"));
			for (int i = 1; i < 5; i++)
				Set(pad, "pad" + i + "Animation", Clips(SceneKit.Obj("Pad" + i, pad.gameObject), pad, 0.5f, "idle" + i + "Name", "death" + i + "Name"));
			platforms.Add(pad);
		}
		Set(lm, "platforms", platforms.ToArray());
		// Coins sit 5 above the first two pads, at x 0 and 4.
		UNCPickUpCoin[] coins = { MinigameCoin("Coin_00", At("CoinSpot_00", lm.gameObject, 0f, 5f, 0f)), MinigameCoin("Coin_01", At("CoinSpot_01", lm.gameObject, 4f, 5f, 0f)) };
		Set(lm, "coins", coins);
		// The count comes from the array, so the all-coins tracker expects both coins.
		Set(lm, "tracker", TrackerPart(lm.gameObject, "UNC_CZ2_ALL_COINS", coins.Length));
		Fill(lm);
		return cz2;
	}

	/// <summary>A boost button of the menu: a checkbox that books a token.</summary>
	static BoostButtonController Boost(string name, GameObject ui)
	{
		BoostButtonController boost = SceneKit.Add<BoostButtonController>(name, ui);
		boost.checkbox = boost.gameObject.AddComponent<UICheckbox>();
		boost.checkbox.startsChecked = false;
		boost.colorControlledWidgets = new GameObject[0];
		boost.alphaToggleTrueWidgets = new GameObject[0];
		boost.alphaToggleFalseWidgets = new GameObject[0];
		return boost;
	}

	/// <summary>A pooled visual's template: it waits, inactive, under the prefab holder.</summary>
	static T Part<T>(string name, GameObject prefabs) where T : Component
	{
		GameObject go = SceneKit.Obj(name, prefabs);
		T part = Add<T>(go);
		Set(part, "myParticleSystem", Add<ParticleSystem>(SceneKit.Obj("Particles", go)));
		Set(part, "visual", Add<MeshRenderer>(SceneKit.Obj("Visual", go)));
		return part;
	}

	/// <summary>The obstacle chooser's template: entry 0 the roll obstacle, entry 1 the jump obstacle.</summary>
	static UNCRunObstacleChooser Chooser(GameObject prefabs)
	{
		UNCRunObstacleChooser chooser = Add<UNCRunObstacleChooser>(SceneKit.Obj("ObstacleChooser", prefabs));
		// The roll obstacle sits higher (y 1.5) and the jump obstacle lower (y 0.5). Their order
		// in obstacles, roll then jump, is the chooser's entry order.
		UNCRunObstacle roll = Add<UNCRunObstacle>(At("RollObstacle", chooser.gameObject, 0f, 1.5f, 0f));
		roll.requireRolling = true;
		UNCRunObstacle jump = Add<UNCRunObstacle>(At("JumpObstacle", chooser.gameObject, 0f, 0.5f, 0f));
		jump.requireJumping = true;
		foreach (UNCRunObstacle o in new[] { roll, jump })
		{
			Box(o.gameObject, new Vector3(6f, 1f, 0.5f), true);
			Set(o, "visuals", new GameObject[0]);
			// Both start inactive.
			o.gameObject.SetActive(false);
		}
		chooser.obstacles = new[] { roll, jump };
		chooser.spawnsRoll = false;
		return chooser;
	}

	/// <summary>An obstacle set: one obstacle halfway along a 30-unit piece, and a row of coins before it.</summary>
	static UNCRunObstacleSet ObstacleSet(string name, GameObject parent, List<UNCRunObstacleSet> sets)
	{
		UNCRunObstacleSet set = Add<UNCRunObstacleSet>(SceneKit.Obj(name, parent));
		// Halfway along the 30-unit run piece.
		Set(set, "obstacleSpawns", new[] { Add<UNCRunObstacleChooserSpawn>(At("ObstacleChooserSpawn_00", set.gameObject, 0f, 0f, 15f)) });
		Set(set, "strafeObstacles", new UNCRunStrafeObstacle[0]);
		// The row starts at z 2 (the PickUps offset) and runs for 10 units. Its coins lie between
		// 2 and 12, ahead of the obstacle at 15.
		Set(set, "pickUpControllers", new[] { PickUps("PickUps", set.gameObject, 10f, 5, false) });
		sets.Add(set);
		return set;
	}

	/// <summary>A row of coins (or orbs) along a path, and the orb that may take one coin's place; each box spans the three lanes.</summary>
	static UNCPickUpController PickUps(string name, GameObject parent, float length, int count, bool orbs)
	{
		// Every row starts 2 units into its parent.
		GameObject go = At(name, parent, 0f, 0f, 2f);
		UNCPickUpController c = Add<UNCPickUpController>(go);
		Set(c, "spline", Path(go, length));
		UNCPickUp[] pickUps = new UNCPickUp[count];
		for (int i = 0; i < count; i++)
		{
			GameObject p = SceneKit.Obj(name + "_Pickup" + i.ToString("_00"), go);
			pickUps[i] = orbs ? (UNCPickUp)Add<UNCPickUpCZ>(p) : Add<UNCPickUpCoin>(p);
			// 6 wide, like the trap, so one box covers all three lanes.
			Box(p, new Vector3(6f, 1f, 1f), true);
		}
		Set(c, "scorePickUps", pickUps);
		GameObject czOrb = SceneKit.Obj(name + "_Orb", go);
		Set(c, "czOrb", Add<UNCPickUpCZ>(czOrb));
		Box(czOrb, new Vector3(6f, 1f, 1f), true);
		// A row of orbs gets no extra orb chance. A coin row gives the orb a 0.3 chance.
		Set(c, "czOrbChance", orbs ? 0f : 0.3f);
		Set(c, "onlyCZ", orbs);
		Set(c, "CZOnlyAfterTutorial", true);
		return c;
	}

	static T CameraControl<T>(string name, GameObject parent, Camera camera, UNCCameraShared shared) where T : UNCCameraControllerBase
	{
		T c = Add<T>(SceneKit.Obj(name, parent));
		Set(c, "controlCamera", camera);
		Set(c, "shared", shared);
		// The targets object is a sibling of the controller under the same parent, not its child.
		c.cameraTargets = SceneKit.Obj(name + "Targets", parent).transform;
		// Behind and above at (0, 3, −6), looking ahead at (0, 1, 6); CameraStart uses the same
		// offset.
		Set(c, "positionTarget", At("Position", c.cameraTargets.gameObject, 0f, 3f, -6f).transform);
		Set(c, "lookAtTarget", At("LookAt", c.cameraTargets.gameObject, 0f, 1f, 6f).transform);
		Set(c, "positionSpeed", 5f);
		Set(c, "lookAtSpeed", 5f);
		Set(c, "changePosSpeedSpeed", 5f);
		Set(c, "changeRotSpeedSpeed", 5f);
		return c;
	}

	/// <summary>A running piece: a box along +z with its path, steered by the runner.</summary>
	static T RunPiece<T>(string name, GameObject track, UNCGameModuleCategory category, float length, UNCGamePlayerRun runner, UNCCameraControllerRun camera, List<UNCGameModuleBase> modules) where T : UNCGameModuleBase
	{
		T m = Add<T>(SceneKit.Obj(name, track));
		m.category = category;
		Set(m, "spline", Path(m.gameObject, length));
		Set(m, "playerControl", runner);
		Set(m, "cameraControl", camera);
		// Only run pieces get the empty pickup list here.
		if (m is UNCGameModuleRun) Set(m, "pickUpControllers", new UNCPickUpController[0]);
		modules.Add(m);
		return m;
	}
}
