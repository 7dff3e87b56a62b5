using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The "Gravity Rush" scene: the main run (subGames[0]) and its two bonus minigames, CZ1 and CZ2,
/// under the game manager, with the UI and the singletons beside them. The main run is a square
/// tunnel along +z around the z axis: floor top at y -3, ceiling at +3, walls at x -3 and +3. The
/// track is laid from pieces 20 long; the player starts on the floor at z 0.
/// Pieces: the start-area piece (three crystals and a locked super orb on the floor); each area's
/// start piece (crystals on the floor); each standard piece (crystals on the floor, a Nevi on the
/// ceiling at z 10 to kick from the floor, a danger on the floor at z 17); each transition piece
/// (a rush from z 4 to z 16, then the area blend); area B's harder pieces, from the second difficulty
/// level on (a laser, a trap, a gap in the left wall).
/// </summary>
static class GRScene
{
	public const int PlayerLayer = 8, GroundLayer = 9;
	public const float PieceLength = 20f;
	static int homeIndex;

	[Scene("Gravity Rush")]
	static void Build()
	{
		homeIndex = 0;
		GameObject root = Obj("GRGameManager");
		GRGameManager mgr = root.AddComponent<GRGameManager>();
		root.AddComponent<GameManagerMessageTarget>();

		GameObject prefabs = Obj("Prefabs");
		prefabs.SetActive(false);

		// The menu's intro: Kat idling, and the intro clip played on the first start.
		GameObject intro = Obj("Intro", root);
		Animation katIntro = Anim(Obj("KatIntro", intro), Clip("Idle", 2f, WrapMode.Loop), Clip("Idle_01", 2f));
		GameObject menuCamera = Obj("MenuCamera", intro);

		GameObject ui = Obj("UI");
		BuildUI(ui);

		// The sky turns with the menu camera, then with the game camera.
		GameObject sky = Obj("Skybox");
		RotationConstraint skyConstraint = sky.AddComponent<RotationConstraint>();
		MeshRenderer skyRenderer = sky.AddComponent<MeshRenderer>();

		GRGame game = BuildMainGame(root, prefabs, skyRenderer);
		GRCZ1Game cz1 = BuildCZ1(root, prefabs, skyConstraint);
		GRCZ2Game cz2 = BuildCZ2(root, prefabs, skyConstraint);

		mgr.introRoot = intro;
		mgr.katIntroAnimation = katIntro;
		mgr.subGames = new GameBase[] { game, cz1, cz2 };
		mgr.initialBlack = Find("InitialBlack").GetComponent<TweenColor>();
		mgr.ingameMusic = Sound("GRIngameMusic", 60f);
		Set(mgr, "characterSprite", Find("CZCharacter").GetComponent<UISprite>());
		Set(mgr, "characterSpriteIDs", new[] { "KatCZ1", "KatCZ2" });
		Set(mgr, "characterSpriteAtlases", new[] { Add<UIAtlas>("CZ1Atlas", ui), Add<UIAtlas>("CZ2Atlas", ui) });
		Set(mgr, "czMusic", Sound("GRCZMusic", 30f));
		Set(mgr, "extraLifePowerPanel", Find("ExtraLifePanel").GetComponent<PanelTransitionContainer>());
		Set(mgr, "extraLifePowerPanelDuration", 1.5f);
		mgr.skyBoxConstraint = skyConstraint;
		mgr.skyBoxConstraintTargets = new[] { Constraint(menuCamera), Constraint(Find("GameCamera")) };

		BuildSingletons(root, ui);
	}

	/// <summary>The main run: the player, its camera, the track, the pools and the fall box, all under
	/// the manager so that Kill sent upwards from them reaches it.</summary>
	static GRGame BuildMainGame(GameObject root, GameObject prefabs, Renderer skyRenderer)
	{
		GameObject gameGO = Obj("GRGame", root);
		GRGame game = gameGO.AddComponent<GRGame>();

		GRPlayerController player = BuildPlayer(gameGO);

		GameObject spawn = Obj("SpawnPoint", gameGO);
		game.spawnPoint = Anim(spawn, Clip("Spawn", 1f));
		game.playerRenderers = new Renderer[] { Find("Kat").GetComponent<Renderer>() };
		game.playerController = player;
		Set(game, "onGameStartFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventParams>(gameGO, "GR Game Start") });
		Set(game, "onGameEndFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventParams>(gameGO, "GR Game End") });

		// The camera rides along z behind the player, blending its offset clips.
		GameObject camGO = Obj("GameCamera", gameGO);
		camGO.tag = "MainCamera";
		camGO.transform.position = new Vector3(0f, 0f, -6f);
		GRPlayerCamera pc = camGO.AddComponent<GRPlayerCamera>();
		pc.cameraTarget = player.transform;
		pc.playerController = player;
		pc.playerCamera = camGO.AddComponent<Camera>();
		pc.cameraAnimation = Anim(camGO, Clip("CamIdle", 1f, WrapMode.Loop), Clip("CamRushing", 1f, WrapMode.Loop), Clip("CamDead", 1f, WrapMode.ClampForever),
			Clip("CamLeft", 1f, WrapMode.Loop), Clip("CamRight", 1f, WrapMode.Loop), Clip("CamUp", 1f, WrapMode.Loop), Clip("CamDown", 1f, WrapMode.Loop));
		pc.idleAnimation = "CamIdle"; pc.rushingAnimation = "CamRushing"; pc.deadAnimation = "CamDead";
		pc.leftAnimation = "CamLeft"; pc.rightAnimation = "CamRight"; pc.upAnimation = "CamUp"; pc.downAnimation = "CamDown";
		pc.maxXPos = 3f;
		pc.maxYPos = 3f;

		// Leaving this box is a fall; it follows the player along z.
		GameObject killbox = Obj("Killbox", gameGO);
		killbox.AddComponent<GRKillbox>().targetTransform = player.transform;
		Box(killbox, new Vector3(12f, 12f, 40f), true);

		// Touching this full-screen area steers a rush while the player's gravity is Down.
		GameObject touchArea = Obj("RushTouchArea", gameGO);
		touchArea.transform.localScale = new Vector3(1280f, 720f, 1f);
		touchArea.AddComponent<GRMovementController>().playerController = player;

		// A GUI-space trigger kept over the player as the game camera sees it, for touches on Kat.
		GameObject guiCam = Obj("GUICamera", gameGO);
		Camera guiCamera = guiCam.AddComponent<Camera>();
		guiCamera.orthographic = true;
		guiCamera.orthographicSize = 1f;
		GRTouchInputPlayerTrigger touchTrigger = Add<GRTouchInputPlayerTrigger>("PlayerTouchTrigger", guiCam);
		touchTrigger.playerTransform = player.transform;
		touchTrigger.referenceTransform = touchArea.transform;
		touchTrigger.playerRenderer = Find("Kat").GetComponent<Renderer>();
		touchTrigger.guiCamera = guiCamera;
		touchTrigger.worldCamera = pc.playerCamera;

		GRDynamicObjectManager objects = BuildPools(gameGO, prefabs, "DynamicObjects",
			new PoolSpec(GRPoolIdentity.ScoreCrystal, Crystal(prefabs, "Crystal", 100f), 20),
			new PoolSpec(GRPoolIdentity.SuperOrb, Crystal(prefabs, "SuperOrb", 500f), 2, true),
			new PoolSpec(GRPoolIdentity.Nevi, Nevi(prefabs), 6),
			new PoolSpec(GRPoolIdentity.Danger, Danger(prefabs), 6));

		BuildTrack(gameGO, objects, skyRenderer, player);
		return game;
	}

	/// <summary>The player: a 1 m body on the Player layer, its clips, trail, particles and step timing.</summary>
	static GRPlayerController BuildPlayer(GameObject gameGO)
	{
		GameObject go = Obj("Player", gameGO);
		go.layer = PlayerLayer;
		go.transform.position = new Vector3(0f, -2.5f, 0f);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 1f;
		Box(go, Vector3.one, false);

		GRPlayerController pc = go.AddComponent<GRPlayerController>();
		GameObject kat = Obj("Kat", go);
		kat.AddComponent<MeshRenderer>();
		AnimationClip run = Clip("Run", 0.8f, WrapMode.Loop);
		Animation katAnim = Anim(kat, run, Clip("Fall", 1f, WrapMode.Loop), Clip("Jump", 0.5f), Clip("Kick", 0.5f), Clip("Land", 0.5f),
			Clip("LandRush", 0.5f), Clip("Suspend", 0.5f), Clip("Resume", 0.5f));
		pc.katTransform = kat.transform;
		pc.groundedLayerMask = 1 << GroundLayer;
		pc.groundedRayCastLength = 1f;
		pc.kickTrailRenderer = Add<TrailRenderer>("KickTrail", gameGO);
		pc.kickTrailRenderer.time = 0.3f;
		pc.accelerometerIndicator = Obj("AccelerometerIndicator", gameGO).transform;
		pc.rushParticleSystem = Add<ParticleSystem>("RushParticles", go);
		Set(pc, "electricSystem", Add<ParticleSystem>("ElectricParticles", go));
		Set(pc, "deathAnimation", Anim(Obj("DeathAnimation", go), Clip("Death", 1f, WrapMode.ClampForever), Clip("Reset", 0.2f)));
		Set(pc, "deathName", "Death");
		Set(pc, "resetName", "Reset");

		GRPlayerStepManager steps = go.AddComponent<GRPlayerStepManager>();
		steps.runClip = run;
		steps.runLengthInFrames = 24;
		steps.runStepFrames = new[] { 6f, 18f };

		GRPlayerAnimationController anim = go.AddComponent<GRPlayerAnimationController>();
		anim.playerController = pc;
		anim.playerAnimation = katAnim;
		anim.groundedAnimationName = "Run"; anim.inAirAnimationName = "Fall"; anim.jumpAnimationName = "Jump"; anim.kickAnimationName = "Kick";
		anim.landAnimationName = "Land"; anim.landRushAnimationName = "LandRush"; anim.suspendAnimationName = "Suspend"; anim.resumeAnimationName = "Resume";
		anim.stepManager = steps;
		anim.playerLandHardParticles = new[] { Emission(Add<ParticleSystem>("LandHardParticles", go), 20) };
		anim.playerLandSoftParticles = new[] { Emission(Add<ParticleSystem>("LandSoftParticles", go), 8) };
		anim.specialPickupParticle = Add<ParticleSystem>("SpecialPickupParticles", go);

		go.AddComponent<GRPlayerAudioHandler>();
		return pc;
	}

	/// <summary>The level module manager with its start area, two areas and the general pool.</summary>
	static void BuildTrack(GameObject gameGO, GRDynamicObjectManager objects, Renderer skyRenderer, GRPlayerController player)
	{
		GameObject mgrGO = Obj("LevelModuleManager", gameGO);
		GRLevelModuleManager lm = mgrGO.AddComponent<GRLevelModuleManager>();
		lm.dynamicObjectManager = objects;
		lm.gameCamera = Find("GameCamera").GetComponent<Camera>();
		lm.skyboxRenderer = skyRenderer;
		lm.preplacedModules = 2;
		lm.modulesPerTransition = 4;
		lm.modulesPerDifficulty = 20;
		lm.transitionTime = 2f;

		GRPickupChallengeAchievement challenge = Add<GRPickupChallengeAchievement>("PickupChallenge", gameGO);
		Set(challenge, "achievementGameObjectName", "GR_PICKUP_CHALLENGE");

		// The opening piece.
		GRStartAreaRoot start = Add<GRStartAreaRoot>("StartArea", mgrGO);
		start.skyTexture = Texture("StartSky");
		start.fogColor = new Color(0.2f, 0.2f, 0.3f);
		start.areaGlobalColor = new Color(0.8f, 0.8f, 1f);
		start.moduleRoot = Obj("Modules", start.gameObject).transform;
		Piece<GRLevelModule>(start.moduleRoot, "StartPiece",
			Row(GRPoolIdentity.ScoreCrystal, 3, true, Floor, 6f, 12f),
			Row(GRPoolIdentity.SuperOrb, 1, false, Floor, 16f, 16f));

		lm.startModuleList = start;
		lm.difficultyRoots = new[]
		{
			Area(mgrGO, "AreaA", new Color(0.1f, 0.3f, 0.6f), new Color(0.6f, 0.8f, 1f), lm, challenge),
			Area(mgrGO, "AreaB", new Color(0.6f, 0.3f, 0.1f), new Color(1f, 0.8f, 0.6f), lm, challenge),
		};
		// Area B's harder pieces, its second difficulty level.
		GRAreaRoot areaB = lm.difficultyRoots[1];
		areaB.standardModuleRoots = new[] { areaB.standardModuleRoots[0], Hard(areaB.gameObject, "AreaB") };

		// Pieces any area may use: three standard ones, no start or transition pieces.
		GRGeneralAreaRoot general = Add<GRGeneralAreaRoot>("GeneralArea", mgrGO);
		Transform generalStandard = Obj("Standard0", general.gameObject).transform;
		for (int i = 0; i < 3; i++) Standard(generalStandard, "General-" + i);
		general.standardModuleRoots = new[] { generalStandard };
		general.startModuleRoot = Obj("Start", general.gameObject).transform;
		general.transitionModuleRoot = Obj("Transition", general.gameObject).transform;
		lm.generalAreaRoot = general;
	}

	static GRAreaRoot Area(GameObject parent, string name, Color fog, Color tint, GRLevelModuleManager lm, GRPickupChallengeAchievement challenge)
	{
		GRAreaRoot area = Add<GRAreaRoot>(name, parent);
		area.fogColor = fog;
		area.areaGlobalColor = tint;
		area.skyTexture = Texture(name + "Sky");
		Transform standard = Obj("Standard0", area.gameObject).transform;
		for (int i = 0; i < 2; i++) Standard(standard, name + "-" + i);
		area.standardModuleRoots = new[] { standard };

		area.startModuleRoot = Obj("Start", area.gameObject).transform;
		GRLevelModule startPiece = Piece<GRLevelModule>(area.startModuleRoot, name + "-Start", Row(GRPoolIdentity.ScoreCrystal, 3, true, Floor, 4f, 16f));
		GRSetPlayerPrefsBoolOnTrigger visited = Add<GRSetPlayerPrefsBoolOnTrigger>("Visited", startPiece.gameObject);
		visited.playerPrefsBoolID = "GR_VISITED_" + name;
		visited.transform.localPosition = new Vector3(0f, 0f, 2f);
		Box(visited.gameObject, new Vector3(6f, 6f, 1f), true);

		// The transition piece: a rush from z 4 to z 16, the crystal challenge along it, and the blend
		// toward the next area at its end.
		area.transitionModuleRoot = Obj("Transition", area.gameObject).transform;
		GRLevelModuleTransition trans = Piece<GRLevelModuleTransition>(area.transitionModuleRoot, name + "-Transition",
			Row(GRPoolIdentity.ScoreCrystal, 3, true, Vector3.zero, 8f, 12f));
		Set(trans, "achivementTracker", challenge);
		Trigger<GRRushTrigger>(trans.gameObject, "RushOn", 4f).rushingState = true;
		Set(Trigger<GRPickupChallengeEnabler>(trans.gameObject, "ChallengeOn", 5f), "achievement", challenge);
		Set(Trigger<GRPickupChallengeDisabler>(trans.gameObject, "ChallengeOff", 15f), "achievement", challenge);
		Trigger<GRRushTrigger>(trans.gameObject, "RushOff", 16f).rushingState = false;
		Trigger<GRTransitionInitiateTrigger>(trans.gameObject, "BlendToNextArea", 18f).manager = lm;
		return area;
	}

	/// <summary>A standard piece: crystals on the floor, a Nevi on the ceiling at z 10 to kick from the
	/// floor, a danger on the floor at z 17.</summary>
	static GRLevelModule Standard(Transform parent, string name)
	{
		return Piece<GRLevelModule>(parent, name,
			Row(GRPoolIdentity.ScoreCrystal, 3, true, Floor, 3f, 9f),
			Row(GRPoolIdentity.Nevi, 1, false, Ceiling, 10f, 10f),
			Row(GRPoolIdentity.Danger, 1, false, Floor, 17f, 17f));
	}

	/// <summary>The harder pieces: a laser across the right wall at z 10, a trap on the left wall at z 10,
	/// and a gap in the left wall from z 4 on, where a runner who stays on that wall falls out of the
	/// fall box.</summary>
	static Transform Hard(GameObject area, string name)
	{
		Transform root = Obj("Standard1", area).transform;
		Hazard<GRLaserKillzone>(Piece<GRLevelModule>(root, name + "-Laser"), "Laser", new Vector3(2.5f, 0f, 10f), new Vector3(1f, 6f, 0.2f));
		Hazard<GRKillzone>(Piece<GRLevelModule>(root, name + "-Trap"), "Trap", new Vector3(-2.5f, 0f, 10f), new Vector3(1f, 2f, 2f));
		Transform left = Piece<GRLevelModule>(root, name + "-Gap").transform.Find("LeftWall");
		left.localPosition = new Vector3(-4f, 0f, 2f);
		left.GetComponent<BoxCollider>().size = new Vector3(2f, 8f, 4f);
		return root;
	}

	static void Hazard<T>(GRLevelModule piece, string name, Vector3 at, Vector3 size) where T : Component
	{
		GameObject go = Obj(name, piece.gameObject);
		go.transform.localPosition = at;
		Box(go, size, true);
		go.AddComponent<T>();
	}

	static readonly Vector3 Floor = new Vector3(0f, -2.5f, 0f), Ceiling = new Vector3(0f, 2.5f, 0f);

	struct RowSpec
	{
		public GRPoolIdentity id; public int count; public bool crystals; public Vector3 at; public float fromZ, toZ;
	}
	static RowSpec Row(GRPoolIdentity id, int count, bool crystals, Vector3 at, float fromZ, float toZ)
	{
		return new RowSpec { id = id, count = count, crystals = crystals, at = at, fromZ = fromZ, toZ = toZ };
	}

	/// <summary>A piece of the tunnel, 20 long, parked at its own home far from the track: a trigger
	/// volume, four solid walls on the Ground layer, the anchor for the next piece, and one object
	/// variety with a spline a row. The piece's animation trigger logs the piece's name when entered.</summary>
	static T Piece<T>(Transform parent, string name, params RowSpec[] rows) where T : GRLevelModule
	{
		GameObject go = Obj(name, parent.gameObject);
		go.transform.position = new Vector3(1000f + 40f * homeIndex++, 0f, 0f);
		T piece = go.AddComponent<T>();
		BoxCollider volume = go.AddComponent<BoxCollider>();
		volume.isTrigger = true;
		volume.center = new Vector3(0f, 0f, PieceLength * 0.5f);
		volume.size = new Vector3(6f, 6f, PieceLength);
		Wall(go, "Floor", new Vector3(0f, -4f, 0f), new Vector3(8f, 2f, PieceLength));
		Wall(go, "Ceiling", new Vector3(0f, 4f, 0f), new Vector3(8f, 2f, PieceLength));
		Wall(go, "LeftWall", new Vector3(-4f, 0f, 0f), new Vector3(2f, 8f, PieceLength));
		Wall(go, "RightWall", new Vector3(4f, 0f, 0f), new Vector3(2f, 8f, PieceLength));
		GameObject next = Obj("Next", go);
		next.transform.localPosition = new Vector3(0f, 0f, PieceLength);
		Set(piece, "nextModulePosition", next.transform);

		GameObject variety = Obj("Variety0", go);
		foreach (RowSpec r in rows)
		{
			GameObject row = Obj(r.id + "Row", variety);
			GRObjectSpline spline = row.AddComponent<GRObjectSpline>();
			MakeSpline(row, r.at + Vector3.forward * r.fromZ, r.at + Vector3.forward * r.toZ);
			spline.spawningCrystals = r.crystals;
			spline.spawnCount = r.count;
			Set(spline, "identity", r.id);
		}
		Set(piece, "objectSplineRoots", new[] { variety.transform });

		// Entering the piece plays its (blank) light-up clip.
		GameObject lights = Obj(name + " lights", go);
		GROnTriggerPlayAnimation play = lights.AddComponent<GROnTriggerPlayAnimation>();
		AnimationClip lightUp = Clip("LightUp", 1f);
		play.targetAnimation = Anim(lights, lightUp);
		play.animationClip = lightUp;
		play.animationRenderers = new Renderer[] { lights.AddComponent<MeshRenderer>() };
		BoxCollider enter = lights.AddComponent<BoxCollider>();
		enter.isTrigger = true;
		enter.center = new Vector3(0f, 0f, 1f);
		enter.size = new Vector3(6f, 6f, 1f);
		return piece;
	}

	static void Wall(GameObject piece, string name, Vector3 center, Vector3 size)
	{
		GameObject wall = Obj(name, piece);
		wall.layer = GroundLayer;
		wall.transform.localPosition = center + Vector3.forward * PieceLength * 0.5f;
		Box(wall, size, false);
	}

	/// <summary>A trigger across the tunnel at z in the piece.</summary>
	static T Trigger<T>(GameObject piece, string name, float z) where T : Component
	{
		GameObject go = Obj(name, piece);
		go.transform.localPosition = new Vector3(0f, 0f, z);
		Box(go, new Vector3(6f, 6f, 0.5f), true);
		return go.AddComponent<T>();
	}

	// The pools and their prefabs.

	struct PoolSpec
	{
		public GRPoolIdentity id; public GRDynamicObjectBase prefab; public int count; public bool needsUnlock;
		public PoolSpec(GRPoolIdentity id, GRDynamicObjectBase prefab, int count, bool needsUnlock = false)
		{
			this.id = id; this.prefab = prefab; this.count = count; this.needsUnlock = needsUnlock;
		}
	}

	static GRDynamicObjectManager BuildPools(GameObject parent, GameObject prefabs, string name, params PoolSpec[] specs)
	{
		GRDynamicObjectManager mgr = Add<GRDynamicObjectManager>(name, parent);
		List<GRPoolInfo> infos = new List<GRPoolInfo>();
		foreach (PoolSpec s in specs)
		{
			GRDynamicLevelObjectPool pool = Add<GRDynamicLevelObjectPool>(s.id + "Pool", mgr.gameObject);
			pool.objectPrefab = s.prefab;
			pool.pooledNumber = s.count;
			pool.needsUnlock = s.needsUnlock;
			infos.Add(new GRPoolInfo { identity = s.id, pool = pool });
		}
		mgr.poolIDList = infos.ToArray();
		return mgr;
	}

	static GRScorePickup Crystal(GameObject prefabs, string name, float score)
	{
		GRScorePickup pickup = Prefab<GRScorePickup>(prefabs, name, new Vector3(1f, 1f, 1f));
		pickup.scoreValue = score;
		pickup.audioID = "CrystalPickup";
		pickup.pickupParticles = new[] { Emission(Add<ParticleSystem>("Sparkle", pickup.gameObject), 10) };
		return pickup;
	}

	/// <summary>The enemy: killed by a kick from any side (the hit direction within 60 degrees of an
	/// axis), deadly when run into.</summary>
	static GRKickableEnemy Nevi(GameObject prefabs)
	{
		GRKickableEnemy nevi = Prefab<GRKickableEnemy>(prefabs, "Nevi", new Vector3(1.5f, 1.5f, 1.5f));
		nevi.killVectors = new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right };
		nevi.enemyAnimation = Anim(nevi.gameObject, Clip("walk", 1f, WrapMode.Loop), Clip("death", 0.5f));
		nevi.pickupParticles = new[] { Emission(Add<ParticleSystem>("CoreBurst", nevi.gameObject), 15) };
		Set(nevi, "explosion", Add<ParticleSystem>("Explosion", nevi.gameObject));
		Set(nevi, "gibs", Add<ParticleSystem>("Gibs", nevi.gameObject));
		// Passing the enemy alive resets the destroy-in-a-row challenge.
		GameObject pass = Obj("ChallengeReset", nevi.gameObject);
		pass.transform.localPosition = new Vector3(0f, 0f, 3f);
		pass.AddComponent<GREnemyChallengeOnTriggerReset>();
		Box(pass, new Vector3(6f, 6f, 0.5f), true);
		return nevi;
	}

	static GRDangerObject Danger(GameObject prefabs)
	{
		GRDangerObject danger = Prefab<GRDangerObject>(prefabs, "Danger", new Vector3(1.5f, 1f, 1f));
		Set(danger, "visual", danger.renderers[0]);
		Set(danger, "explosion", Add<ParticleSystem>("Explosion", danger.gameObject));
		return danger;
	}

	/// <summary>A pooled object's prefab (kept under the inactive Prefabs root): a trigger box and a renderer.</summary>
	static T Prefab<T>(GameObject prefabs, string name, Vector3 size) where T : GRDynamicObjectBase
	{
		GameObject go = Obj(name, prefabs);
		T obj = go.AddComponent<T>();
		obj.pickupCollider = Box(go, size, true);
		obj.renderers = new Renderer[] { go.AddComponent<MeshRenderer>() };
		return obj;
	}

	// The minigames.

	/// <summary>CZ1, far to the left of the tunnel: the player flies along +z from the minigame's origin,
	/// rising while button 1 is held, through pieces 20 long with crystals at two heights.</summary>
	static GRCZ1Game BuildCZ1(GameObject root, GameObject prefabs, RotationConstraint sky)
	{
		GameObject go = Obj("GRCZ1Game", root);
		go.transform.position = new Vector3(-5000f, 0f, 0f);
		GRCZ1Game cz = go.AddComponent<GRCZ1Game>();
		GameObject intro = Obj("CZ1Intro", go);
		Animation introAnim = Anim(intro, Clip("CZ1Intro", 1.5f));
		Animation gui = Anim(Obj("CZ1GUIAnimation", go), Clip("CZ1Start", 1f), Clip("CZ1End", 0.5f), Clip("CZ1GUIIn", 0.5f));
		cz.animInfo = new[] { CZ1Info(introAnim, "CZ1Intro"), CZ1Info(gui, "CZ1Start"), CZ1Info(gui, "CZ1End"), CZ1Info(gui, "CZ1GUIIn") };
		cz.introObjectRoot = intro;
		cz.timeLimit = 10f;

		GameObject player = Obj("CZ1Player", go);
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.useGravity = false;
		Box(player, Vector3.one, false);
		player.AddComponent<GRCZ1PlayerController>().grcz1Game = cz;

		cz.ingameCamera = Obj("CZ1Camera", go);
		cz.ingameCamera.AddComponent<Camera>();
		cz.ingameCamera.AddComponent<GRCZ1CameraController>().target = player.transform;
		Set(cz, "skyBoxConstraint", sky);
		Set(cz, "skyBoxConstraintSetttings", new[] { Constraint(intro), Constraint(cz.ingameCamera) });
		Set(cz, "onGameStartFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventParams>(go, "GR CZ1 Start") });
		Set(cz, "onGameEndFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventParams>(go, "GR CZ1 End") });

		GRDynamicObjectManager objects = BuildPools(go, prefabs, "CZ1DynamicObjects",
			new PoolSpec(GRPoolIdentity.CZ1ScoreCrystal, CZCrystal<GRCZ1ScorePickup>(prefabs, "CZ1Crystal"), 16));
		GRCZ1ModuleManager mm = Add<GRCZ1ModuleManager>("CZ1ModuleManager", go);
		mm.dynamicObjectManager = objects;
		mm.preplacedModules = 2;
		mm.moduleRoot = Obj("Modules", mm.gameObject).transform;
		mm.startModule = CZPiece<GRCZ1Module>(mm.gameObject, "CZ1-Start", 0f, false);
		for (int i = 0; i < 5; i++) CZPiece<GRCZ1Module>(mm.moduleRoot.gameObject, "CZ1-" + i, i % 2 == 0 ? 0f : 3f, false);
		return cz;
	}

	/// <summary>CZ2, far to the right of the tunnel: the player runs along +z on the floor (top at y -2)
	/// or the ceiling (bottom at y +2), flipping on a swipe up or down, through pieces 20 long with
	/// crystals on both.</summary>
	static GRCZ2Game BuildCZ2(GameObject root, GameObject prefabs, RotationConstraint sky)
	{
		GameObject go = Obj("GRCZ2Game", root);
		go.transform.position = new Vector3(5000f, 0f, 0f);
		GRCZ2Game cz = go.AddComponent<GRCZ2Game>();
		GameObject intro = Obj("CZ2Intro", go);
		cz.animInfo = new[] { CZ2Info(Anim(intro, Clip("CZ2Intro", 1.5f)), "CZ2Intro") };
		cz.introObjectRoot = intro;
		cz.timeLimit = 10f;
		cz.countdownSounds = new[] { "Countdown1", "Countdown2", "Countdown3" };

		GameObject player = Obj("CZ2Player", go);
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.height = 2f;
		GRCZ2PlayerController pc = player.AddComponent<GRCZ2PlayerController>();
		pc.artRoot = Obj("CZ2Art", player).transform;
		pc.playerAnimation = Anim(pc.artRoot.gameObject, Clip("Run", 0.8f, WrapMode.Loop), Clip("Jump", 0.5f, WrapMode.Loop), Clip("Idle", 1f, WrapMode.Loop), Clip("Land", 0.4f));

		cz.ingameCamera = Obj("CZ2Camera", go);
		cz.ingameCamera.AddComponent<Camera>();
		cz.ingameCamera.AddComponent<GRCZ2CameraController>().target = player.transform;
		Set(cz, "skyBoxConstraint", sky);
		Set(cz, "skyBoxConstraintSetttings", new[] { Constraint(intro), Constraint(cz.ingameCamera) });
		Set(cz, "onGameStartFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventParams>(go, "GR CZ2 Start") });
		Set(cz, "onGameEndFlurryEvents", new FlurryEventBase[] { Flurry<FlurryEventParams>(go, "GR CZ2 End") });

		GRDynamicObjectManager objects = BuildPools(go, prefabs, "CZ2DynamicObjects",
			new PoolSpec(GRPoolIdentity.CZ2ScoreCrystal, CZCrystal<GRCZ2ScorePickup>(prefabs, "CZ2Crystal"), 24));
		GRCZ2ModuleManager mm = Add<GRCZ2ModuleManager>("CZ2ModuleManager", go);
		mm.dynamicObjectManager = objects;
		mm.preplacedModules = 2;
		mm.moduleRoot = Obj("Modules", mm.gameObject).transform;
		mm.startModule = CZPiece<GRCZ2Module>(mm.gameObject, "CZ2-Start", -1.5f, true);
		for (int i = 0; i < 6; i++) CZPiece<GRCZ2Module>(mm.moduleRoot.gameObject, "CZ2-" + i, i % 2 == 0 ? -1.5f : 1.5f, true);
		return cz;
	}

	/// <summary>A minigame piece, 20 long, at its own home: a trigger volume, the anchor for the next
	/// piece, a row of three crystals at height y, and for CZ2 a solid floor and ceiling.</summary>
	static T CZPiece<T>(GameObject parent, string name, float y, bool floorAndCeiling) where T : MonoBehaviour
	{
		GameObject go = Obj(name, parent);
		go.transform.position = new Vector3(0f, 0f, 10000f + 40f * homeIndex++);
		T piece = go.AddComponent<T>();
		BoxCollider volume = go.AddComponent<BoxCollider>();
		volume.isTrigger = true;
		volume.center = new Vector3(0f, 0f, PieceLength * 0.5f);
		volume.size = new Vector3(4f, 12f, PieceLength);
		if (floorAndCeiling)
		{
			Wall(go, "Floor", new Vector3(0f, -3f, 0f), new Vector3(6f, 2f, PieceLength));
			Wall(go, "Ceiling", new Vector3(0f, 3f, 0f), new Vector3(6f, 2f, PieceLength));
		}
		GameObject next = Obj("Next", go);
		next.transform.localPosition = new Vector3(0f, 0f, PieceLength);
		typeof(T).GetField("nextPosition").SetValue(piece, next.transform);
		GameObject row = Obj("CrystalRow", go);
		GRObjectSpline spline = row.AddComponent<GRObjectSpline>();
		MakeSpline(row, new Vector3(0f, y, 6f), new Vector3(0f, y, 14f));
		spline.spawningCrystals = true;
		spline.spawnCount = 3;
		Set(spline, "identity", typeof(T) == typeof(GRCZ1Module) ? GRPoolIdentity.CZ1ScoreCrystal : GRPoolIdentity.CZ2ScoreCrystal);
		return piece;
	}

	static T CZCrystal<T>(GameObject prefabs, string name) where T : GRDynamicObjectBase
	{
		T pickup = Prefab<T>(prefabs, name, new Vector3(1f, 1f, 1f));
		typeof(T).GetField("audioID").SetValue(pickup, "CrystalPickup");
		typeof(T).GetField("pickupParticles").SetValue(pickup, new ParticleEmissionInfo[0]);
		return pickup;
	}

	// The UI and the singletons.

	/// <summary>The NGUI root: the panels the scripts name, each a container that fades in, the score
	/// labels, the minigame intro's character sprite, the extra-life panel and the touch input.</summary>
	static void BuildUI(GameObject ui)
	{
		// The fade from black at the start: its tween is the fade panel's.
		PanelTransitionContainer fade = Container("FadeToBlack", ui, 0.5f);
		UISprite black = Add<UISprite>("InitialBlack", fade.gameObject);
		black.color = Color.black;
		TweenColor initialBlack = black.gameObject.AddComponent<TweenColor>();
		initialBlack.from = new Color(0f, 0f, 0f, 0f);
		initialBlack.to = Color.black;
		initialBlack.duration = 0.5f;

		PanelTransitionContainer hud = Container("HUD", ui, 0.3f);
		UILabel score = Add<UILabel>("ScoreLabel", hud.gameObject);
		score.gameObject.AddComponent<GRScoreLabelSubscriber>();
		// The combo punches scale the score label; each activation of the game restores it.
		score.gameObject.AddComponent<GRResetScaleOnActivate>();
		PanelTransitionContainer summary = Container("ScoreSummary", ui, 0.5f);
		Add<UILabel>("SummaryScoreLabel", summary.gameObject).gameObject.AddComponent<GRScoreLabelSubscriber>();
		Add<UILabel>("HighScoreLabel", summary.gameObject).gameObject.AddComponent<GRScoreLabelSubscriber>().highScore = true;
		PanelTransitionContainer czIntro = Container("CZIntro", ui, 0.5f);
		Add<UISprite>("CZCharacter", czIntro.gameObject);

		// The boost buttons, on the menu and on the score summary: a checked one books a token for the
		// next run's extra life or super orbs.
		PanelTransitionContainer boosts = Container("Boosts", ui, 0.3f);
		PanelManager panels = Add<PanelManager>("PanelManager", ui);
		panels.panels = new[]
		{
			Panel("GRFadeOut", fade),
			Panel("GRMenu", Container("Menu", ui, 0.5f), boosts),
			Panel("GRGUI", hud),
			Panel("GRPause", hud, Container("PauseMenu", ui, 0.3f)),
			Panel("GRScoreSummary", summary, boosts),
			Panel("GRCZIntro", czIntro),
			Panel("GRCZ1GUI", Container("CZ1HUD", ui, 0.3f), hud),
			Panel("GRCZ2GUI", Container("CZ2HUD", ui, 0.3f), hud),
		};
		Container("ExtraLifePanel", ui, 0.3f);

		TouchInputHandler touch = Add<TouchInputHandler>("TouchInput", ui);
		touch.isGenericEventHandler = true;
	}

	/// <summary>The singletons that the scripts reach: score, colour, music, sounds, tokens, input,
	/// special power, tutorials, missions and achievements.</summary>
	static void BuildSingletons(GameObject root, GameObject ui)
	{
		GRScoreManager score = Add<GRScoreManager>("GRScoreManager", root);
		score.scoreComboFeedbackObjects = new[] { Find("ScoreLabel").transform };
		score.scoreComboFeedbackCurve = AnimationCurve.Linear(0f, 0.1f, 1000f, 0.5f);
		Set(score, "flurryEventGameOver", Flurry<FlurryEventGameOver>(root, "GR Game Over"));
		Set(score, "scoreTokenGetFlurryEvent", Flurry<FlurryEventParams>(root, "GR Token Progress"));

		Add<GlobalColorManager>("GlobalColorManager", root);
		Add<MusicHandler>("MusicHandler");
		TokenManager tokens = Add<TokenManager>("TokenManager");
		tokens.tokenHUD = Container("TokenHUD", ui, 0.3f);
		tokens.tokenLabel = Add<UILabel>("TokenLabel", tokens.tokenHUD.gameObject);
		tokens.progressSlider = Add<UISlider>("TokenProgress", tokens.tokenHUD.gameObject);
		tokens.extraLifeButton = Boost(Find("Boosts"), "ExtraLifeBoost");
		tokens.superOrbsButton = Boost(Find("Boosts"), "SuperOrbsBoost");
		Add<InputManager>("InputManager");
		Add<SpecialPowerManager>("SpecialPowerManager").maxSpecialPower = 3;
		Add<TutorialPanelManager>("TutorialPanelManager", ui);

		AudioManager audio = Add<AudioManager>("AudioManager");
		foreach (string id in new[] { "KatKick", "KatKickVO", "KatJump", "KatLand", "KatLandHard", "KatFootstep", "FreeFallEnter", "FreeFallExit",
			"KatDies", "KatFallDeath", "NeviSmallCoreHit", "NeviDeath", "CrystalPickup", "Countdown1", "Countdown2", "Countdown3" })
			Sfx(id, audio.gameObject);
		Sfx("FreeFallLoop", audio.gameObject, 2f).sfxAudioSources[0].loop = true;

		// Missions: the outstanding GR achievements, shown over the start and the pause.
		MissionController missions = Add<MissionController>("MissionController", ui);
		GameObject branch = Obj("Missions", missions.gameObject);
		TweenAlpha slide = Add<UISprite>("MissionsWidget", branch).gameObject.AddComponent<TweenAlpha>();
		slide.from = 0f;
		slide.to = 1f;
		slide.duration = 0.3f;
		Set(missions, "missionLabels", new[] { Add<UILabel>("Mission1", branch), Add<UILabel>("Mission2", branch) });
		Set(missions, "missionGUIBranch", branch);
		Set(missions, "gameCategory", AchievementCategory.GR);

		BuildAchievements(root, ui);
	}

	/// <summary>The GR achievements, the handler that the scripts report to and the pop-up.</summary>
	static void BuildAchievements(GameObject root, GameObject ui)
	{
		AchievementManager manager = Add<AchievementManager>("AchievementManager");
		List<AchievementInfo> infos = new List<AchievementInfo>();
		GRAchievementHandler handler = Add<GRAchievementHandler>("GRAchievementHandler", root);
		GameObject go = handler.gameObject;
		handler.destroyNeviAchievements = new[] { Counter(go, infos, "GR_DESTROY_NEVI_5", 5), Counter(go, infos, "GR_DESTROY_NEVI_50", 50) };
		handler.destroyNeviChallengeAchievement = Counter(go, infos, "GR_DESTROY_NEVI_IN_A_ROW", 3);
		handler.lastMinuteSaveAchievement = Counter(go, infos, "GR_LAST_MINUTE_SAVE", 1);
		handler.grcz1ScorePickupAchievement = Counter(go, infos, "GR_CZ1_CRYSTALS", 10);
		handler.grcz2ScorePickupAchievement = Counter(go, infos, "GR_CZ2_CRYSTALS", 10);
		handler.grcz2NoWallAchievement = Counter(go, infos, "GR_CZ2_NO_WALL", 1);
		ProgressAchievement challenge = Add<ProgressAchievement>("GR_PICKUP_CHALLENGE", go);
		challenge.achievementID = "GR_PICKUP_CHALLENGE";
		infos.Add(Info("GR_PICKUP_CHALLENGE"));
		handler.progressAchievementList = new[] { challenge };
		handler.visitedAreasAchievement = Bools(go, infos, "GR_VISIT_AREAS", "GR_VISITED_AreaA", "GR_VISITED_AreaB");
		CheckBoolsAchievement played = Bools(go, infos, "GR_PLAY_BOTH_MINIGAMES", "GRCZ1_Played", "GRCZ2_Played");
		Find("GRCZ1Game").GetComponent<GRCZ1Game>().hasPlayedAchievements = new[] { played };
		Find("GRCZ2Game").GetComponent<GRCZ2Game>().hasPlayedAchievements = new[] { played };
		ScoreAchievement score = go.AddComponent<ScoreAchievement>();
		score.achievementID = "GR_SCORE_1000";
		score.scoreToUnlock = 1000f;
		infos.Add(Info("GR_SCORE_1000"));

		manager.achievements = infos.ToArray();
		manager.flurryEvent = Flurry<FlurryEventParams>(manager.gameObject, "Achievement Unlocked");
		manager.achievementPopUp = SceneKit.PopUp(ui);
	}

	static BoostButtonController Boost(GameObject parent, string name)
	{
		UICheckbox checkbox = Add<UICheckbox>(name, parent);
		checkbox.startsChecked = false;
		BoostButtonController boost = checkbox.gameObject.AddComponent<BoostButtonController>();
		boost.checkbox = checkbox;
		boost.colorControlledWidgets = new GameObject[0];
		boost.alphaToggleTrueWidgets = new GameObject[0];
		boost.alphaToggleFalseWidgets = new GameObject[0];
		return boost;
	}

	static AchievementInfo Info(string id) { return Achievement(id, AchievementCategory.GR); }

	static IncrementalAchievement Counter(GameObject go, List<AchievementInfo> infos, string id, int countToUnlock)
	{
		infos.Add(Info(id));
		return SceneKit.Counter(go, id, countToUnlock);
	}

	static CheckBoolsAchievement Bools(GameObject go, List<AchievementInfo> infos, string id, params string[] bools)
	{
		CheckBoolsAchievement a = go.AddComponent<CheckBoolsAchievement>();
		a.achievementID = id;
		a.bools = bools;
		infos.Add(Info(id));
		return a;
	}

	// Helpers.

	static RotationConstraintSettings Constraint(GameObject target) { return new RotationConstraintSettings { target = target.transform }; }

	static GRCZ1Game.AnimationInfo CZ1Info(Animation node, string clip) { return new GRCZ1Game.AnimationInfo { animationNode = node, animationName = clip }; }
	static GRCZ2Game.AnimationInfo CZ2Info(Animation node, string clip) { return new GRCZ2Game.AnimationInfo { animationNode = node, animationName = clip }; }

	static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

	/// <summary>A spline through the points, in the object's local space.</summary>
	static Spline MakeSpline(GameObject go, params Vector3[] points)
	{
		Spline spline = go.GetComponent<Spline>() ?? go.AddComponent<Spline>();
		for (int i = 0; i < points.Length; i++)
		{
			GameObject node = Obj("Node" + i, go);
			node.transform.localPosition = points[i];
			spline.splineNodesArray.Add(node.AddComponent<SplineNode>());
		}
		return spline;
	}
}
