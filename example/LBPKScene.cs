/*
 * Builds the LBPK scene in code. Build makes the root with its manager, an inactive prefabs root,
 * the shared transition clips, the track and the camera rig. It then calls BuildKart,
 * BuildCheckpoints, BuildPickups and BuildOpponents for the race, BuildCZ1 and BuildCZ2 for the
 * bonus games, and finally BuildHUD and BuildSingletons. The kart controller returned by BuildKart
 * is the one reference shared by the camera rig, checkpoints, opponents and race. Clip names on a
 * shared Animation, sound IDs, achievement IDs and tutorial IDs link the parts by string, so both
 * sides of each link must be spelled alike.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The "LBPK" scene: the kart race (subGames[0]) and its two bonus minigames, CZ1 and CZ2, under the
/// game manager, with the HUD singletons beside them. The track is a flat ground running along +z:
/// the kart starts at z 0; checkpoints 0, 1 and 2 stand across it at z 40, 80 and 120 (the last one
/// closes a lap); the left side beyond x -40 is a killzone; pickups lie along the middle, the crate in a lane
/// just left of it and the opponent's lane just right of it, so that the kart meets both and they never meet.
/// </summary>
static class LBPKScene
{
	/// <summary>
	/// Separate layers let masks tell the two apart: 1 &lt;&lt; 8 = 256 is the ground checked by
	/// the wheels, suspension, shadow and opponent, and 1 &lt;&lt; 9 = 512 is the rail the kart's
	/// body avoids.
	/// </summary>
	const int GroundLayer = 8, RailLayer = 9;

	[Scene("LBPK")]
	static void Build()
	{
		GameObject root = Obj("LBPK");
		// The manager sits on the root itself; its sub-games and other fields are filled at the
		// end of Build, once the games exist.
		LBPKGameManager mgr = root.AddComponent<LBPKGameManager>();

		GameObject prefabs = Obj("Prefabs");
		// Deactivated before any prefab is added, so the prefab objects below stay inactive in the
		// hierarchy and do not Awake there.
		prefabs.SetActive(false);

		// Transition clips shown over the whole screen.
		GameObject transitions = Obj("Transitions", root);
		// One Animation holds all six transition clips; the race's countdown, death, spawn,
		// suspension and resume entries all point at this one component and pick clips by name.
		Animation transitionAnim = Anim(transitions, Clip("Countdown", 3f), Clip("Death", 1f), Clip("Spawn", 1f),
			Clip("SuspendCZ1", 0.5f), Clip("SuspendCZ2", 0.5f), Clip("Resume", 0.5f));

		// The race.
		GameObject raceGO = Obj("Race", root);
		LBPKGame race = raceGO.AddComponent<LBPKGame>();

		GameObject ground = Obj("Ground", raceGO);
		ground.layer = GroundLayer;
		// A slab 1 thick centred at y -0.5, so its top is at y 0. It is 400 wide (x -200 to 200)
		// and 2000 long (z -100 to 1900).
		ground.transform.position = new Vector3(0f, -0.5f, 900f);
		Box(ground, new Vector3(400f, 1f, 2000f), false);

		GameObject rail = Obj("Rail", raceGO);
		rail.layer = RailLayer;
		rail.tag = "LBPK Rail";
		// Along the right edge: x 29.5 to 30.5 and y 0 to 2, over the same z span as the ground.
		rail.transform.position = new Vector3(30f, 1f, 900f);
		Box(rail, new Vector3(1f, 2f, 2000f), false);

		GameObject killzone = Obj("Killzone", raceGO);
		killzone.AddComponent<LBPKKillzone>();
		// A trigger 40 wide centred at x -60, covering x -80 to -40.
		killzone.transform.position = new Vector3(-60f, 1f, 900f);
		Box(killzone, new Vector3(40f, 4f, 2000f), true);

		LBPKCarController car = BuildKart(raceGO);
		// The race's listener anchor rides on the kart; it is the first of the three listener
		// anchors handed to the manager.
		Transform listenerRace = Obj("ListenerAnchor", car.gameObject).transform;

		// Scenery shown or hidden by a trigger across the track, and a trigger that has the rider cheer.
		LBPKOcclusionHandler occlusion = Add<LBPKOcclusionHandler>("Occlusion", raceGO);
		// Two occlusion roots under the handler, each with an empty mesh renderer child.
		occlusion.occlusionRoots = new[] { Add<LBPKOcclusionRoot>("NearScenery", occlusion.gameObject), Add<LBPKOcclusionRoot>("FarScenery", occlusion.gameObject) };
		foreach (LBPKOcclusionRoot r in occlusion.occlusionRoots) Obj("Mesh", r.gameObject).AddComponent<MeshRenderer>();
		LBPKOcclusionTrigger occlusionTrigger = Add<LBPKOcclusionTrigger>("OcclusionTrigger", raceGO);
		occlusionTrigger.transform.position = new Vector3(0f, 1f, 35f);
		// Spans the full 400 width at z 35, just before checkpoint 0 at z 40.
		Box(occlusionTrigger.gameObject, new Vector3(400f, 4f, 1f), true);
		occlusionTrigger.handler = occlusion;
		// Two flags, as many as the handler has roots.
		occlusionTrigger.bools = new[] { true, false };
		LBPKPlayerAnimationTrigger cheer = Add<LBPKPlayerAnimationTrigger>("CheerTrigger", raceGO);
		cheer.transform.position = new Vector3(0f, 1f, 65f);
		Box(cheer.gameObject, new Vector3(400f, 4f, 1f), true);
		// Names the rider's 1.5 s Cheer clip made in BuildKart; this trigger stands at z 65,
		// between checkpoints 0 and 1.
		cheer.animationName = "Cheer";
		cheer.layer = 30;

		LBPKCameraController rig = Add<LBPKCameraController>("CameraRig", raceGO);
		GameObject camGO = Obj("Camera", rig.gameObject);
		camGO.tag = "MainCamera";
		// 2 up and 6 behind the rig.
		camGO.transform.localPosition = new Vector3(0f, 2f, -6f);
		Camera cam = camGO.AddComponent<Camera>();
		// The camera's own Animation with an 8 s looping AttractMode clip; the race and the
		// manager are both given this component.
		Animation camAnim = Anim(camGO, Clip("AttractMode", 8f, WrapMode.Loop));
		rig.cam = cam;
		rig.targetTransform = car.transform;
		rig.cameraTransform = camGO.transform;
		rig.targetController = car;
		// The field of view rises linearly from 60 at 0 to 75 at 40; at 20 the curve gives 67.5.
		rig.velocityFOVCurve = AnimationCurve.Linear(0f, 60f, 40f, 75f);

		BuildCheckpoints(raceGO, car);
		BuildPickups(raceGO, prefabs);
		BuildOpponents(raceGO, prefabs, car);

		race.countdownTransitionAnimations = new[] { transitionAnim };
		race.countdownAnimationName = "Countdown";
		// The suspension entries follow the bonus-game order, CZ1 then CZ2, both on the shared
		// transition Animation.
		race.suspensionAnimations = new[] { Info(transitionAnim, "SuspendCZ1"), Info(transitionAnim, "SuspendCZ2") };
		race.resumeAnimations = new[] { Info(transitionAnim, "Resume") };
		race.playerController = car;
		race.deathTransitionAnimations = new[] { transitionAnim };
		race.deathAnimationName = "Death";
		race.deathParticleSystem = Add<ParticleSystem>("DeathPuff", raceGO);
		race.deathParticleParent = car.transform;
		race.spawnTransitionAnimations = new[] { transitionAnim };
		race.spawnAnimationName = "Spawn";
		// Matches the 1 s length of the Spawn clip.
		race.spawnTransitionLength = 1f;
		// A bare child of the race object; no position is set for it here.
		race.spawnPoint = Obj("SpawnPoint", raceGO).transform;
		race.cameraAnimation = camAnim;
		race.cameraObjectTransform = camGO.transform;
		Set(race, "onGameStartFlurryEvents", new FlurryEventBase[] { Flurry(root, "LBPK Game Start") });
		Set(race, "onGameEndFlurryEvents", new FlurryEventBase[] { Flurry(root, "LBPK Game End") });

		// The bonus minigames.
		LBPKCZ1Game cz1 = BuildCZ1(root, prefabs);
		LBPKCZ2Game cz2 = BuildCZ2(root, prefabs);

		// The manager.
		mgr.subGames = new GameBase[] { race, cz1, cz2 };
		mgr.menuMusic = Sound("LBPKMenuMusic", 60f);
		mgr.ingameMusic = Sound("LBPKIngameMusic", 60f);
		mgr.cameraAnim = camAnim;
		GameObject hud = Obj("HUD", root);
		mgr.initialBlack = Add<TweenColor>("InitialBlack", hud);
		UISprite characterSprite = Add<UISprite>("CharacterSprite", hud);
		UIAtlas atlas = Add<UIAtlas>("CZAtlas", hud);
		Set(mgr, "characterSprite", characterSprite);
		Set(mgr, "characterSpriteIDs", new[] { "CZ1Character", "CZ2Character" });
		// The same atlas serves both character sprite IDs.
		Set(mgr, "characterSpriteAtlases", new[] { atlas, atlas });
		Set(mgr, "czMusic", Sound("LBPKCZMusic", 30f));
		// The listener is its own object under the root; the manager gets its transform and the
		// three anchors, one for each game.
		Set(mgr, "audioListenerTransform", Add<AudioListener>("AudioListener", root).transform);
		Set(mgr, "audioListenerParents", new[] { listenerRace, Obj("ListenerAnchor", cz1.gameObject).transform, Obj("ListenerAnchor", cz2.gameObject).transform });

		BuildHUD(root, hud);
		BuildSingletons(root);
	}

	/// <summary>The kart: the controllers on one object, the rider's clips, the wheels, particles and motor sound.</summary>
	static LBPKCarController BuildKart(GameObject race)
	{
		GameObject kart = Obj("Kart", race);
		// Raised 0.5: with radius 0.5 and height 1, the CharacterController spans y 0 to 1,
		// resting on the ground's top.
		kart.transform.position = new Vector3(0f, 0.5f, 0f);
		CharacterController cc = kart.AddComponent<CharacterController>();
		cc.radius = 0.5f;
		cc.height = 1f;
		LBPKCarController car = kart.AddComponent<LBPKCarController>();
		LBPKBodyCollisionController body = kart.AddComponent<LBPKBodyCollisionController>();
		LBPKCarAnimationController anim = kart.AddComponent<LBPKCarAnimationController>();
		LBPKWheelSuspension suspension = kart.AddComponent<LBPKWheelSuspension>();
		LBPKBlobShadow shadow = kart.AddComponent<LBPKBlobShadow>();
		AudioSource motor = kart.AddComponent<AudioSource>();

		GameObject mesh = Obj("KartMesh", kart);
		GameObject wheel = Obj("Wheel", mesh);
		wheel.transform.localPosition = new Vector3(0f, -0.3f, 0.6f);
		MeshRenderer face = Obj("Face", mesh).AddComponent<MeshRenderer>();
		face.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
		ParticleSystem slide = Add<ParticleSystem>("SlideSparks", kart);
		ParticleSystem boost = Add<ParticleSystem>("BoostSparks", kart);
		ParticleSystem pickupSparks = Add<ParticleSystem>("PickupSparks", kart);
		Transform trail = Obj("BoostTrail", kart).transform;
		Transform trailAnchor = Obj("BoostTrailAnchor", kart).transform;
		GameObject reference = Obj("KartReference", race);

		// The wheels test against the ground layer only (mask 256).
		Set(car, "wheelLayerMask", (LayerMask)(1 << GroundLayer));
		Set(car, "kartMesh", mesh.transform);
		Set(car, "acceleration", 6f);
		Set(car, "groundDrag", 0.8f);
		Set(car, "turnRate", 60f);
		// The slide curve goes from 0.3 at 0 to 1 at 1; halfway it gives 0.65.
		Set(car, "powerSlideCurve", AnimationCurve.Linear(0f, 0.3f, 1f, 1f));
		Set(car, "powerSlideParticleSystems", new[] { slide });
		Set(car, "powerSlideMaxTurnRate", 30f);
		Set(car, "powerSlideBoostFactor", 1.5f);
		Set(car, "powerSlideBoostParticleSystem", new[] { boost });
		Set(car, "powerSlideBoostTrailRoot", trail);
		Set(car, "powerSlideBoostTrailParent", trailAnchor);
		// The reference object sits under the race, not under the kart.
		Set(car, "referenceTransform", reference.transform);
		Set(car, "motorAudio", motor);

		body.carController = car;
		body.avoidanceCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		// The body avoids the rail layer (mask 512), which holds the rail at x 30.
		body.avoidanceLayers = 1 << RailLayer;
		body.pushPower = 0.5f;
		// Score and special pickups share the one PickupSparks system, with 10 and 20 given to
		// Emission.
		body.scorePickupParticleSystems = new[] { Emission(pickupSparks, 10) };
		body.specialPickupParticleSystems = new[] { Emission(pickupSparks, 20) };

		// The rider's clips, the attract-mode clip among them.
		GameObject rider = Obj("Rider", mesh);
		// One Animation gets ten looping pose clips, ten single-play clips, then AttractWave and
		// Cheer, 22 clips in all.
		List<AnimationClip> clips = new List<AnimationClip>();
		foreach (string n in new[] { "Idle", "LeanLeft", "LeanRight", "SlideLeftIdle", "SlideLeftLeanLeft", "SlideLeftLeanRight",
			"SlideRightIdle", "SlideRightLeanLeft", "SlideRightLeanRight", "InAir" })
			clips.Add(Clip(n, 1f, WrapMode.Loop));
		foreach (string n in new[] { "Jump", "Land", "Boost", "PadBoost", "EnterCart", "LeaveCart", "Death", "LandInKart", "Wave", "Wink" })
			clips.Add(Clip(n, 1f));
		clips.Add(Clip("AttractWave", 2.5f));
		clips.Add(Clip("Cheer", 1.5f));
		Animation riderAnim = Anim(rider, clips.ToArray());
		rider.AddComponent<LBPKPlayerAnimationListener>().playerAnimation = riderAnim;
		anim.carController = car;
		anim.carAnimationNode = riderAnim;
		// These fields hold clip names, not clips, so each must equal a clip name in the list
		// above.
		anim.normalIdle = "Idle";
		anim.normalLeanLeft = "LeanLeft";
		anim.normalLeanRight = "LeanRight";
		anim.leftPowerSlideIdle = "SlideLeftIdle";
		anim.leftPowerSlideLeanLeft = "SlideLeftLeanLeft";
		anim.leftPowerSlideLeanRight = "SlideLeftLeanRight";
		anim.rightPowerSlideIdle = "SlideRightIdle";
		anim.rightPowerSlideLeanLeft = "SlideRightLeanLeft";
		anim.rightPowerSlideLeanRight = "SlideRightLeanRight";
		anim.jump = "Jump";
		anim.land = "Land";
		anim.inAir = "InAir";
		anim.boost = "Boost";
		anim.alternateBoost = "PadBoost";
		anim.alternateBoostParticleSystems = new ParticleSystem[0];
		// Wave sets chanceFactor to 0.5 and Wink leaves it at its default; both give faceID 1.
		anim.idleAnimations = new[] { new IdleAnimationInfo { animationName = "Wave", faceID = 1, chanceFactor = 0.5f }, new IdleAnimationInfo { animationName = "Wink", faceID = 1 } };
		anim.wheelTransforms = new[] { wheel.transform };
		anim.attractModeAnimation = riderAnim;
		anim.attractModeAnimationClips = new[] { "AttractWave" };
		anim.faceRenderer = face;
		// Three face offsets, stepping 0.25 along x.
		anim.faceOffsets = new[] { Vector2.zero, new Vector2(0.25f, 0f), new Vector2(0.5f, 0f) };

		suspension.wheels = new[] { new LBPKWheelSuspension.Wheel { wheelTransform = wheel.transform } };
		suspension.groundLayers = 1 << GroundLayer;
		// The shadow's transform sits under the race, not under the kart.
		shadow.blobShadowTransform = Obj("BlobShadow", race).transform;
		shadow.groundLayers = 1 << GroundLayer;
		return car;
	}

	/// <summary>Checkpoints 0 to 2 across the track, and the start line they respawn the kart from at first.</summary>
	static void BuildCheckpoints(GameObject race, LBPKCarController car)
	{
		GameObject cpRoot = Obj("Checkpoints", race);
		LBPKCheckpointManager manager = cpRoot.AddComponent<LBPKCheckpointManager>();
		LBPKPlayerCheckpointHandler handler = cpRoot.AddComponent<LBPKPlayerCheckpointHandler>();
		// The start line gets no collider; its respawn point is the kart's starting position, (0,
		// 0.5, 0).
		LBPKCheckpoint start = Add<LBPKCheckpoint>("StartLine", cpRoot);
		start.respawnPosition = Obj("Respawn", start.gameObject).transform;
		start.respawnPosition.position = new Vector3(0f, 0.5f, 0f);
		LBPKCheckpoint[] checkpoints = new LBPKCheckpoint[3];
		for (int i = 0; i < checkpoints.Length; i++)
		{
			checkpoints[i] = Add<LBPKCheckpoint>("Checkpoint" + i, cpRoot);
			// Checkpoint i stands at z 40 (i + 1), that is at 40, 80 and 120, each a trigger 400
			// wide and 1 deep.
			checkpoints[i].transform.position = new Vector3(0f, 1f, 40f * (i + 1));
			Box(checkpoints[i].gameObject, new Vector3(400f, 4f, 1f), true);
			checkpoints[i].respawnPosition = Obj("Respawn", checkpoints[i].gameObject).transform;
			// Respawn points are 2 beyond their checkpoints at kart height: z 42, 82 and 122.
			checkpoints[i].respawnPosition.position = new Vector3(0f, 0.5f, 40f * (i + 1) + 2f);
		}
		manager.checkpoints = checkpoints;
		manager.playerCheckpointHandler = handler;
		// One lap entry: 15 s a lap equals three checkpoints at 5 s each.
		manager.lapInfo = new[] { new LBPKCheckpointManager.LapInfo { timePerCheckpoint = 5f, timePerLap = 15f } };
		handler.startCheckpoint = start;
		handler.playerTransform = car.transform;
	}

	/// <summary>The pools of pickups and obstacles, and two lap groups that say where they lie: lap 0 before
	/// checkpoint 2, lap 1 beyond it.</summary>
	static void BuildPickups(GameObject race, GameObject prefabs)
	{
		GameObject pickups = Obj("Pickups", race);
		LBPKDynamicObjectManager manager = pickups.AddComponent<LBPKDynamicObjectManager>();
		LBPKPickupScore score = Pickup<LBPKPickupScore>("ScorePickup", prefabs);
		LBPKPickupSpecial special = Pickup<LBPKPickupSpecial>("SpecialPickup", prefabs);
		LBPKPickupSpecial superSpecial = Pickup<LBPKPickupSpecial>("SuperSpecialPickup", prefabs);
		// 3 special, equal to the maxSpecialPower set in BuildSingletons.
		superSpecial.specialToAdd = 3;
		LBPKPickupBoost boost = Pickup<LBPKPickupBoost>("BoostPad", prefabs);
		boost.effectParticle = Add<ParticleSystem>("Effect", boost.gameObject);
		LBPKPickupJump jump = Pickup<LBPKPickupJump>("JumpPad", prefabs);
		jump.effectParticle = Add<ParticleSystem>("Effect", jump.gameObject);
		LBPKObstacle obstacle = Pickup<LBPKObstacle>("Crate", prefabs);
		// Of all the pickups, only the crate has a solid box instead of a trigger.
		obstacle.pickupCollider.isTrigger = false;
		obstacle.rigidbody.useGravity = false;
		obstacle.rigidbody.drag = 2f;
		obstacle.obstacleCollisionFactor = 0.7f;
		// Pool sizes: 12 score, 6 special, and 2 each of super special, boost, jump and crate.
		manager.poolIDList = new[] {
			Pool(pickups, LBPKPoolIdentity.Score, score, 12), Pool(pickups, LBPKPoolIdentity.Special, special, 6),
			Pool(pickups, LBPKPoolIdentity.SuperSpecial, superSpecial, 2), Pool(pickups, LBPKPoolIdentity.Boost, boost, 2),
			Pool(pickups, LBPKPoolIdentity.Jump, jump, 2), Pool(pickups, LBPKPoolIdentity.Obstacle, obstacle, 2) };

		LBPKLapGroup lap0 = LapGroup(pickups, "Lap0");
		GameObject line = Obj("Line", lap0.dynamicObjectPositionsRoot.gameObject);
		// Lap 0 has 5 score pickups from z 10 to 20, 3 specials flagged superOrb from 24 to 32, a
		// boost at 90 and a crate at 110 in the left lane at x -1.1, all before checkpoint 2 at z
		// 120.
		Placement(line, "Option", new Spawn(LBPKPoolIdentity.Score, 5, 10f, 20f), new Spawn(LBPKPoolIdentity.Special, 3, 24f, 32f, true),
			new Spawn(LBPKPoolIdentity.Boost, 1, 90f, 90f), new Spawn(LBPKPoolIdentity.Obstacle, 1, 110f, 110f, false, -1.1f));
		LBPKLapGroup lap1 = LapGroup(pickups, "Lap1");
		line = Obj("Line", lap1.dynamicObjectPositionsRoot.gameObject);
		// Lap 1 has 5 score pickups from z 130 to 140 and a jump pad at 160, beyond checkpoint 2.
		Placement(line, "Option", new Spawn(LBPKPoolIdentity.Score, 5, 130f, 140f), new Spawn(LBPKPoolIdentity.Jump, 1, 160f, 160f));
		manager.lapGroups = new[] { lap0, lap1 };
	}

	/// <summary>One opponent on a spline along the track, with a ragdoll pool for when it is tackled.</summary>
	static void BuildOpponents(GameObject race, GameObject prefabs, LBPKCarController car)
	{
		LBPKOpponentManager manager = Add<LBPKOpponentManager>("Opponents", race);
		LBPKOpponentSplineGroup group = Add<LBPKOpponentSplineGroup>("SplineGroup", manager.gameObject);
		// Three nodes at x 0.6 and y 0.5, from z 0 to 400, in the lane just right of the middle.
		group.spline = MakeSpline(group.gameObject, new Vector3(0.6f, 0.5f, 0f), new Vector3(0.6f, 0.5f, 200f), new Vector3(0.6f, 0.5f, 400f));
		LBPKOpponentController opponent = Add<LBPKOpponentController>("Opponent", group.gameObject);
		opponent.spline = group.spline;
		// Linear from -4 at -0.125 to 4 at 0.05, a slope of 8 / 0.175 ≈ 45.7, so it gives about
		// 1.71 at 0.
		opponent.speedCurve = AnimationCurve.Linear(-0.125f, -4f, 0.05f, 4f);
		opponent.motorAudio = Obj("MotorAudio", opponent.gameObject);
		opponent.motorAudio.AddComponent<AudioSource>();
		opponent.groundLayers = 1 << GroundLayer;
		GameObject body = Obj("Body", group.gameObject);
		// The body stands at x 0.6, z 40. Its 1-wide box covers x 0.1 to 1.1, while the crate's
		// 2-wide box at x -1.1 covers -2.1 to -0.1, leaving 0.2 between them.
		body.transform.position = new Vector3(0.6f, 0f, 40f);
		opponent.opponentTransform = body.transform;
		opponent.shadowRenderer = Obj("Shadow", body).AddComponent<MeshRenderer>();
		Box(body, new Vector3(1f, 1f, 1f), true).center = new Vector3(0f, 0.5f, 0f);
		LBPKOpponentCollisionHandler handler = body.AddComponent<LBPKOpponentCollisionHandler>();
		handler.carController = car;
		handler.controller = opponent;
		handler.deathParticle = Add<ParticleSystem>("DeathPuff", body);
		handler.deathParticleParent = body.transform;
		LBPKOpponentRagdoolPool ragdolls = Add<LBPKOpponentRagdoolPool>("Ragdolls", race);
		// The ragdoll prefab waits under the inactive prefabs root with a rigidbody; its pool sits
		// under the race.
		ragdolls.ragdollPrefab = Obj("Ragdoll", prefabs);
		ragdolls.ragdollPrefab.AddComponent<Rigidbody>();
		handler.ragdollPool = ragdolls;
		manager.playerController = car;
		manager.splineGroups = new[] { group };
		// The group and the opponent link both ways: opponent.spline is the group's spline, and
		// group.opponents holds the opponent.
		group.opponents = new[] { opponent };
	}

	/// <summary>CZ1: the rider on a track that its ride clip carries 10 m a second for the 10 s of play; the rider
	/// jumps from side to side by tilt, and the pickups lie along the track on its two sides, in streaks.</summary>
	static LBPKCZ1Game BuildCZ1(GameObject root, GameObject prefabs)
	{
		GameObject go = Obj("CZ1", root);
		// Placed far from the race at (1000, 1000, 1000); CZ2 sits at (-1000, 1000, 1000).
		go.transform.position = new Vector3(1000f, 1000f, 1000f);
		LBPKCZ1Game game = go.AddComponent<LBPKCZ1Game>();
		Animation scenes = Anim(Obj("Scenes", go), Clip("CZ1Intro", 2f), Clip("CZ1Outro", 1.5f));
		game.animInfo = new[] { CZ1Info(scenes, "CZ1Intro"), CZ1Info(scenes, "CZ1Outro") };
		// Both bonus games make their own CheckBoolsAchievement with the same ID and the same two
		// flags, so each game carries the check.
		game.hasPlayedAchievements = new[] { go.AddComponent<CheckBoolsAchievement>() };
		game.hasPlayedAchievements[0].achievementID = "LBPK_PLAY_BONUS";
		game.hasPlayedAchievements[0].bools = new[] { "LBPKCZ1_Played", "LBPKCZ2_Played" };
		game.introLightningRenderer = Obj("IntroLightning", go).AddComponent<MeshRenderer>();
		// Matches the LBPKCZ1 child made under the tutorial manager.
		Set(game, "tutorialID", "LBPKCZ1");
		Set(game, "onGameStartFlurryEvents", new FlurryEventBase[0]);
		Set(game, "onGameEndFlurryEvents", new FlurryEventBase[0]);

		GameObject track = Obj("Track", go);
		AnimationClip ride = Clip("CZ1Ride", 10f, WrapMode.Loop);
		// The empty path animates the Track object itself: its local z goes from 0 to 100 over 10
		// s, 10 units a second, looping.
		ride.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0f, 0f, 10f, 100f));
		Animation trackAnim = Anim(track, ride, Clip("CZ1RideOutro", 1f));
		// The rig's right points up, so the rider's two sides lie above and below the track, as the
		// pickups' do.
		GameObject rigGO = Obj("CZ1Rig", track);
		rigGO.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		LBPKCZ1PlayerController player = rigGO.AddComponent<LBPKCZ1PlayerController>();
		player.xOffset = 5f;
		player.targetAnimation = trackAnim;
		player.animationName = "CZ1Ride";
		player.animationOutro = "CZ1RideOutro";
		GameObject riderGO = Obj("CZ1Rider", rigGO);
		// A solid box with a kinematic rigidbody: the pickups have trigger boxes and no rigidbody,
		// and this body is what lets their contacts be reported while animation, not physics,
		// moves the rider.
		Box(riderGO, Vector3.one, false);
		riderGO.AddComponent<Rigidbody>().isKinematic = true;
		player.playerTransform = riderGO.transform;
		player.lightningParticles = new[] { Add<ParticleSystem>("Lightning", riderGO) };
		player.playerAnimation = Anim(riderGO, Clip("Idle", 1f, WrapMode.Loop), Clip("JumpLeft", 0.5f), Clip("JumpRight", 0.5f),
			Clip("LeanLeft", 1f, WrapMode.Loop), Clip("LeanRight", 1f, WrapMode.Loop));
		GameObject camRoot = Obj("CZ1CameraRoot", rigGO);
		player.cameraRoot = camRoot.transform;
		player.cameraTransform = Obj("CZ1Camera", camRoot).transform;
		player.cameraTransform.gameObject.AddComponent<Camera>();

		LBPKCZ1ObjectSpawner spawner = Add<LBPKCZ1ObjectSpawner>("CZ1Pickups", go);
		GameObject pickupGO = Obj("CZ1Pickup", prefabs);
		LBPKCZ1PickupScore pickup = pickupGO.AddComponent<LBPKCZ1PickupScore>();
		pickup.pickupCollider = Box(pickupGO, Vector3.one, true);
		pickup.renderers = new Renderer[] { pickupGO.AddComponent<MeshRenderer>() };
		// The pickups refer to the same ride clip that moves the track.
		pickup.referenceAnimation = ride;
		pickup.effectParticle = pickupGO.AddComponent<ParticleSystem>();
		pickup.scoreToAdd = 10f;
		spawner.prefab = pickup;
		spawner.pickupsPerLap = 10;
		return game;
	}

	/// <summary>CZ2: the runner moving forward through a field of pickups, steered sideways by tilt.</summary>
	static LBPKCZ2Game BuildCZ2(GameObject root, GameObject prefabs)
	{
		GameObject go = Obj("CZ2", root);
		go.transform.position = new Vector3(-1000f, 1000f, 1000f);
		LBPKCZ2Game game = go.AddComponent<LBPKCZ2Game>();
		Animation scenes = Anim(Obj("Scenes", go), Clip("CZ2Intro", 2f), Clip("CZ2Outro", 1.5f));
		game.animInfo = new[] { CZ2Info(scenes, "CZ2Intro"), CZ2Info(scenes, "CZ2Outro") };
		game.hasPlayedAchievements = new[] { go.AddComponent<CheckBoolsAchievement>() };
		game.hasPlayedAchievements[0].achievementID = "LBPK_PLAY_BONUS";
		game.hasPlayedAchievements[0].bools = new[] { "LBPKCZ1_Played", "LBPKCZ2_Played" };
		game.introAudioInfo = new[] { new LBPKCZ2Game.AudioInfo { audioID = "CZ2IntroCheer", delay = 0.5f } };
		// These IDs match the CZ2IntroCheer and CZ2OutroCheer sounds registered in
		// BuildSingletons.
		game.outroAudioInfo = new[] { new LBPKCZ2Game.AudioInfo { audioID = "CZ2OutroCheer", delay = 0.2f } };
		game.ingameCamera = Add<Camera>("CZ2Camera", go);
		game.introCamera = Add<Camera>("CZ2IntroCamera", go);
		MeshRenderer face = Obj("CZ2Face", go).AddComponent<MeshRenderer>();
		face.sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
		game.faceRenderer = face;
		// Two face offsets, 0.5 apart along x.
		game.faceOffsets = new[] { Vector2.zero, new Vector2(0.5f, 0f) };
		Set(game, "tutorialID", "LBPKCZ2");
		Set(game, "onGameStartFlurryEvents", new FlurryEventBase[0]);
		Set(game, "onGameEndFlurryEvents", new FlurryEventBase[0]);

		GameObject rigGO = Obj("CZ2Rig", go);
		LBPKCZ2PlayerController player = rigGO.AddComponent<LBPKCZ2PlayerController>();
		player.yStartPosition = 0f;
		GameObject riderGO = Obj("CZ2Runner", rigGO);
		Box(riderGO, Vector3.one, false);
		// As in CZ1, a solid box on a kinematic rigidbody against trigger pickups.
		riderGO.AddComponent<Rigidbody>().isKinematic = true;
		player.playerTransform = riderGO.transform;
		// Follows the in-game camera made above, which is a child of the game object, not of the
		// rig.
		player.cameraTransform = game.ingameCamera.transform;
		player.playerAnimation = Anim(riderGO, Clip("Idle", 1f, WrapMode.Loop), Clip("LeanL", 1f, WrapMode.Loop), Clip("LeanR", 1f, WrapMode.Loop));

		LBPKCZ2ObjectSpawner spawner = Add<LBPKCZ2ObjectSpawner>("CZ2Pickups", go);
		GameObject pickupGO = Obj("CZ2Pickup", prefabs);
		LBPKCZ2PickupScore pickup = pickupGO.AddComponent<LBPKCZ2PickupScore>();
		pickup.pickupCollider = Box(pickupGO, Vector3.one, true);
		pickup.renderers = new Renderer[] { pickupGO.AddComponent<MeshRenderer>() };
		pickup.effectParticle = pickupGO.AddComponent<ParticleSystem>();
		pickup.scoreToAdd = 10f;
		spawner.prefab = pickup;
		spawner.pickups = 20;
		spawner.xRange = 4f;
		spawner.totalCurveDistance = 100f;
		// 20 pickups along a curve 100 long with nodes every 20, which makes 5 spans.
		spawner.distanceBetweenCurveNodes = 20f;
		return game;
	}

	/// <summary>The HUD labels: the clock, the time combo, the lap, the score and the high score.</summary>
	static void BuildHUD(GameObject root, GameObject hud)
	{
		UILabel time = Add<UILabel>("TimeLabel", hud);
		time.gameObject.AddComponent<LBPKTimeLabelSubscriber>();
		Add<UILabel>("TimeComboLabel", hud).gameObject.AddComponent<LBPKTimeComboLabelSubscriber>();
		Add<UILabel>("LapLabel", hud).gameObject.AddComponent<LBPKLapLabelSubscriber>();
		UILabel score = Add<UILabel>("ScoreLabel", hud);
		score.gameObject.AddComponent<LBPKScoreLabelSubscriber>();
		// The high-score label uses the same subscriber type with highScore set.
		Add<UILabel>("HighScoreLabel", hud).gameObject.AddComponent<LBPKScoreLabelSubscriber>().highScore = true;

		LBPKTimeManager tm = Add<LBPKTimeManager>("TimeManager", root);
		// The time combo curve goes from 0.1 at 0 to 0.5 at 30, so 15 gives 0.3; the score curve
		// below reaches 0.5 at 500, so 250 gives 0.3.
		tm.timeComboFeedbackCurve = AnimationCurve.Linear(0f, 0.1f, 30f, 0.5f);
		tm.timeComboFeedbackObjects = new[] { time.transform };
		tm.scoreComboFeedbackCurve = AnimationCurve.Linear(0f, 0.1f, 500f, 0.5f);
		tm.scoreComboFeedbackObjects = new[] { score.transform };
		// These names match the Countdown1 to Countdown3 sounds registered in BuildSingletons.
		tm.countdownSounds = new[] { "Countdown1", "Countdown2", "Countdown3" };
		tm.scoreMultiplier = 10f;
		tm.extraLifePowerPanel = Add<PanelTransitionContainer>("ExtraLifePanel", hud);
		Set(tm, "flurryEventGameOver", Flurry<FlurryEventGameOver>(root, "LBPK Game Over"));
		Set(tm, "scoreTokenGetFlurryEvent", Flurry<FlurryEventParams>(root, "LBPK Token Progress"));

		LBPKAchievementHandler achievements = Add<LBPKAchievementHandler>("LBPKAchievements", root);
		// Each ID given here must be among the seven registered with the achievement manager in
		// BuildSingletons.
		achievements.jumpAchievement = Counter(achievements.gameObject, "LBPK_JUMPS", 10);
		achievements.hoardBoostAchievement = Counter(achievements.gameObject, "LBPK_TACKLES", 5);
		// The total over all races: kept under its save ID, not reset when a race starts.
		achievements.hoardPersistentAchievement = Counter(achievements.gameObject, "LBPK_TACKLES_TOTAL", 50);
		achievements.hoardPersistentAchievement.achievementSaveID = "LBPK_TACKLES_TOTAL_COUNT";
		achievements.hoardPersistentAchievement.resetOnGameStart = false;
		achievements.driftBoostsAchievement = Counter(achievements.gameObject, "LBPK_DRIFT_BOOSTS", 10);
		achievements.jetpacksAchievements = Counter(achievements.gameObject, "LBPK_BOOST_PADS", 10);
		achievements.lapTimeAchievement = achievements.gameObject.AddComponent<ProgressAchievement>();
		achievements.lapTimeAchievement.achievementID = "LBPK_FAST_LAP";
		achievements.lapTime = 8f;
	}

	/// <summary>The singletons that the scripts reach: panels, tokens, input, music, sounds, special power,
	/// tutorials, missions, achievements and the localized texts.</summary>
	static void BuildSingletons(GameObject root)
	{
		GameObject panelsGO = Obj("Panels", root);
		PanelManager panels = panelsGO.AddComponent<PanelManager>();
		List<PanelManager.PanelInfo> panelList = new List<PanelManager.PanelInfo>();
		// Ten panels, each with one container of the same name under the panels object.
		foreach (string n in new[] { "LBPKFadeOut", "LBPKFadeOutFast", "LBPKMenu", "LBPKCountdown", "LBPKGUI", "LBPKPause",
			"LBPKScoreSummary", "LBPKCZIntro", "LBPKCZ1GUI", "LBPKCZ2GUI" })
			panelList.Add(new PanelManager.PanelInfo { name = n, containers = new[] { Add<PanelTransitionContainer>(n, panelsGO) } });
		panels.panels = panelList.ToArray();

		Add<InputManager>("InputManager", root);
		Add<MusicHandler>("MusicHandler", root);
		// 3 equals the specialToAdd of a single super special pickup.
		Add<SpecialPowerManager>("SpecialPowerManager", root).maxSpecialPower = 3;
		// The boosts that a token buys before a race: an extra life and super orbs.
		TokenManager tokens = Add<TokenManager>("TokenManager", root);
		tokens.extraLifeButton = BoostButton("ExtraLifeButton", root);
		tokens.superOrbsButton = BoostButton("SuperOrbsButton", root);
		TutorialPanelManager tutorials = Add<TutorialPanelManager>("TutorialPanelManager", root);
		// These children are named after the bonus games' tutorial IDs.
		Obj("LBPKCZ1", tutorials.gameObject);
		Obj("LBPKCZ2", tutorials.gameObject);

		AudioManager audio = Add<AudioManager>("AudioManager", root);
		foreach (string id in new[] { "DeathWhistle", "DeathPop", "DeathCart", "CheckpointSpawn", "Drift", "DriftLoop", "Boost", "Collision",
			"HoardTackle", "HoardCollision", "JumpPad", "ScorePickup", "SpecialPickup", "TimePickup", "Checkpoint", "CZ1ElecArcLoop", "JumpStart",
			"CZ1Jump", "GameOverHighScore", "NormalHighScore", "Countdown1", "Countdown2", "Countdown3", "CZ2IntroCheer", "CZ2OutroCheer" })
		{
			RandomSFX sfx = Add<RandomSFX>(id, audio.gameObject);
			AudioSource source = sfx.gameObject.AddComponent<AudioSource>();
			source.clip = Sound(id, 1f);
			// Only IDs that end in Loop loop, namely DriftLoop and CZ1ElecArcLoop; the other 23
			// play once, and none plays on awake.
			source.loop = id.EndsWith("Loop");
			source.playOnAwake = false;
			sfx.sfxAudioSources = new[] { source };
		}

		MissionController missions = Add<MissionController>("Missions", root);
		Set(missions, "missionLabels", new[] { Add<UILabel>("Mission", missions.gameObject) });
		Set(missions, "missionGUIBranch", missions.gameObject);
		Set(missions, "gameCategory", AchievementCategory.LBPK);

		AchievementManager achievements = Add<AchievementManager>("Achievements", root);
		List<AchievementInfo> infos = new List<AchievementInfo>();
		// Seven IDs: the six used by the achievement handler, plus LBPK_PLAY_BONUS, which both
		// bonus games' achievements use.
		foreach (string id in new[] { "LBPK_JUMPS", "LBPK_TACKLES", "LBPK_TACKLES_TOTAL", "LBPK_DRIFT_BOOSTS", "LBPK_BOOST_PADS", "LBPK_FAST_LAP", "LBPK_PLAY_BONUS" })
			infos.Add(Achievement(id, AchievementCategory.LBPK));
		achievements.achievements = infos.ToArray();
		achievements.flurryEvent = Flurry<FlurryEventParams>(root, "Achievement Complete");
		achievements.achievementPopUp = SceneKit.PopUp(root);
	}

	// Helpers.

	struct Spawn
	{
		/// <summary>
		/// x defaults to 0, the middle of the track, and superOrb defaults to false.
		/// </summary>
		public LBPKPoolIdentity id; public int count; public float fromZ, toZ, x; public bool superOrb;
		public Spawn(LBPKPoolIdentity id, int count, float fromZ, float toZ, bool superOrb = false, float x = 0f)
		{
			this.id = id; this.count = count; this.fromZ = fromZ; this.toZ = toZ; this.superOrb = superOrb; this.x = x;
		}
	}

	static BoostButtonController BoostButton(string name, GameObject parent)
	{
		BoostButtonController button = Add<BoostButtonController>(name, parent);
		button.checkbox = button.gameObject.AddComponent<UICheckbox>();
		button.checkbox.startsChecked = false;
		// A chained assignment, so all three widget fields share one empty array.
		button.colorControlledWidgets = button.alphaToggleTrueWidgets = button.alphaToggleFalseWidgets = new GameObject[0];
		return button;
	}

	static LBPKLapGroup LapGroup(GameObject parent, string name)
	{
		LBPKLapGroup group = Add<LBPKLapGroup>(name, parent);
		group.dynamicObjectPositionsRoot = Obj("Positions", group.gameObject).transform;
		return group;
	}

	/// <summary>One placement option: a row of spawns for each entry, along a straight spline down the middle or at its x.</summary>
	static void Placement(GameObject set, string name, params Spawn[] spawns)
	{
		LBPKSpawnPlacement placement = Add<LBPKSpawnPlacement>(name, set);
		foreach (Spawn s in spawns)
		{
			// Named after the identity's enum name, as in ScoreRow.
			GameObject row = Obj(s.id + "Row", placement.gameObject);
			LBPKSpawnInfo info = row.AddComponent<LBPKSpawnInfo>();
			// A two-node spline at y 0.5 from fromZ to toZ; a single pad has equal ends, like the
			// boost at z 90.
			MakeSpline(row, new Vector3(s.x, 0.5f, s.fromZ), new Vector3(s.x, 0.5f, s.toZ));
			info.spawnID = s.id;
			info.spawnCount = s.count;
			info.superOrbReplacable = s.superOrb;
		}
	}

	static LBPKPoolInfo Pool(GameObject parent, LBPKPoolIdentity id, LBPKDynamicObjectBase prefab, int count)
	{
		// Named after the identity, as in ScorePool.
		LBPKDynamicLevelObjectPool pool = Add<LBPKDynamicLevelObjectPool>(id + "Pool", parent);
		pool.objectPrefab = prefab;
		pool.pooledNumber = count;
		return new LBPKPoolInfo { identity = id, pool = pool };
	}

	/// <summary>A pooled object's prefab: a trigger box and a renderer.</summary>
	static T Pickup<T>(string name, GameObject prefabs) where T : LBPKDynamicObjectBase
	{
		GameObject go = Obj(name, prefabs);
		T pickup = go.AddComponent<T>();
		// A 2 x 2 x 2 trigger; BuildPickups turns the crate's collider back to solid.
		pickup.pickupCollider = Box(go, new Vector3(2f, 2f, 2f), true);
		pickup.renderers = new Renderer[] { go.AddComponent<MeshRenderer>() };
		return pickup;
	}

	/// <summary>
	/// One helper per game type, because each game declares its own AnimationInfo.
	/// </summary>
	static LBPKGame.AnimationInfo Info(Animation node, string clip) { return new LBPKGame.AnimationInfo { animationNode = node, animationName = clip }; }
	static LBPKCZ1Game.AnimationInfo CZ1Info(Animation node, string clip) { return new LBPKCZ1Game.AnimationInfo { animationNode = node, animationName = clip }; }
	static LBPKCZ2Game.AnimationInfo CZ2Info(Animation node, string clip) { return new LBPKCZ2Game.AnimationInfo { animationNode = node, animationName = clip }; }

	static FlurryEventBase Flurry(GameObject root, string eventName) { return Flurry<FlurryEventBase>(root, eventName); }

	/// <summary>A spline through the points.</summary>
	static Spline MakeSpline(GameObject go, params Vector3[] points)
	{
		// Reuses a Spline already on the object, else adds one; the new nodes are appended to any
		// it already has.
		Spline spline = go.GetComponent<Spline>() ?? go.AddComponent<Spline>();
		for (int i = 0; i < points.Length; i++)
		{
			SplineNode node = Add<SplineNode>("Node" + i, go);
			// Node positions are set in world space, so the points do not depend on where the
			// object sits.
			node.transform.position = points[i];
			spline.splineNodesArray.Add(node);
		}
		return spline;
	}
}
