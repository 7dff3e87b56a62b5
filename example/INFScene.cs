/*
 * Builds the level-module test scene in code. Build starts with the services, cameras and panels,
 * then makes the game manager with its three sub-games and the player with its camera rig. Next
 * come the pool manager with pools of prefabs kept under an inactive root, the streamed level with
 * its spawns and billboard, the achievements, both bonus games and the level tools. Fields are
 * filled directly or by name through Set, and the helpers at the end make modules, splines,
 * points, spawns, pools, collider bodies, grabbable fixers and building floors. Several links are
 * plain strings, such as pool names, the sticker sound ID, object names found with SceneKit.Find
 * and achievement IDs, so both sides of each must be spelled alike. Order matters: named objects
 * must exist before they are found, and the four grabbable pools are populated and fixed only
 * after all prefabs are set up.
 */
using System;
using System.Reflection;
using UnityEngine;
using static SceneKit;

/// <summary>The INF scene "TestSceneLevelModules": the manager with its three games, the panels, the
/// player on its rail with the camera's splines, two start modules and a pool of modules to stream,
/// the pools of grenades, explosions, rockets, enemies (rusher, helicopter, armed zombie), an
/// obstacle, lamp poles and pickups, a billboard, the bonus games' props and the level tools. Modules
/// are plain boxes with a ground-level trigger across their start; art is blank.</summary>
static class INFScene
{
	[Scene("TestSceneLevelModules")]
	static void Build()
	{
		// Services.
		SceneKit.Add<MusicHandler>("MusicHandler");
		AudioManager audio = SceneKit.Add<AudioManager>("AudioManager");
		audio.audioParent3d = SceneKit.Obj("Audio3D").transform;
		// Registers the sound under the ID "Sticker" on the audio manager's object; the sticker
		// minigame names its stickerSound by that same string further down.
		Sfx("Sticker", audio.gameObject);
		SceneKit.Add<SpecialPowerManager>("SpecialPowerManager");
		SceneKit.Add<InputManager>("InputManager");
		SceneKit.Add<INFScoreManager>("INFScoreManager");
		// Kept in a local because the rushers-in-one-throw counter is created under this manager's
		// object near the end of Build.
		INFQuickReferenceManager quick = SceneKit.Add<INFQuickReferenceManager>("INFQuickReferenceManager");

		// Cameras and tagged objects that the pools look up.
		Camera world = SceneKit.Add<Camera>("MainCamera");
		world.tag = "MainCamera";
		world.transform.position = new Vector3(0f, 3f, -12f);
		GameObject ui = SceneKit.Obj("UI Root");
		Camera gui = SceneKit.Add<Camera>("GUICamera", ui);
		gui.tag = "INFAMOUS GUICamera";
		// Orthographic with size 1, so the GUI view is 2 units tall whatever the screen size, seen
		// from z -1000.
		gui.orthographic = true;
		gui.orthographicSize = 1f;
		gui.transform.position = new Vector3(0f, 0f, -1000f);
		// Made this early because the camera's threatPools looks this object up by name further
		// down, so it has to exist by then.
		SceneKit.Obj("NGUITargets", ui).tag = "INFAMOUS NGUITargets";

		// Panels.
		PanelManager panels = SceneKit.Add<PanelManager>("PanelManager", ui);
		// Seven panels, each a named panel with one container under the UI root.
		panels.panels = new[]
		{
			Panel("INFFadeOut", Container("FadeToBlack", ui, 0.5f)),
			Panel("INFMenu", Container("INFMenuPanel", ui, 0.5f)),
			Panel("INFGUI", Container("INFGUIPanel", ui, 0.5f)),
			Panel("INFCZ1GUI", Container("INFCZ1GUIPanel", ui, 0.5f)),
			Panel("INFCZ2GUI", Container("INFCZ2GUIPanel", ui, 0.5f)),
			Panel("INFPause", Container("INFPausePanel", ui, 0.5f)),
			Panel("INFScoreSummary", Container("INFScoreSummaryPanel", ui, 0.5f)),
		};

		// The manager and its games, each on its own object.
		INFGameManager manager = SceneKit.Add<INFGameManager>("INFGameManager");
		UISprite black = SceneKit.Add<UISprite>("InitialBlack", ui);
		// A one-second fade from opaque black to fully transparent black, handed to the manager as
		// its initialBlack tween.
		TweenColor initialBlack = black.gameObject.AddComponent<TweenColor>();
		initialBlack.from = Color.black;
		initialBlack.to = new Color(0f, 0f, 0f, 0f);
		initialBlack.duration = 1f;
		Set(manager, "introScene", SceneKit.Obj("IntroScene"));
		Set(manager, "initialBlack", initialBlack);
		Set(manager, "menuMusic", SceneKit.Sound("INFMenuMusic", 60f));
		Set(manager, "ingameMusic", SceneKit.Sound("INFIngameMusic", 60f));
		INFCZ1Game cz1 = SceneKit.Add<INFCZ1Game>("INFCZ1Game");
		INFCZ2Game cz2 = SceneKit.Add<INFCZ2Game>("INFCZ2Game");
		// The main game comes first and the two bonus games after it; cz1 and cz2 stay in locals
		// because their objects host the bonus rigs built later.
		Set(manager, "subGames", new GameBase[] { SceneKit.Add<INFGame>("INFGame"), cz1, cz2 });

		// Health bars.
		INFHealthManager health = SceneKit.Add<INFHealthManager>("INFHealthManager");
		// One health slider for the main game and one for each bonus game.
		Set(health, "sliderMain", SceneKit.Add<UISlider>("HealthMain", ui));
		Set(health, "sliderCZ1", SceneKit.Add<UISlider>("HealthCZ1", ui));
		Set(health, "sliderCZ2", SceneKit.Add<UISlider>("HealthCZ2", ui));

		// The player, riding along +z, and what enemies aim at.
		GameObject player = SceneKit.Obj("Player");
		// Starts 5 units behind the first module, whose start trigger covers z 0 to 1, so riding
		// along +z brings the player into it.
		player.transform.position = new Vector3(0f, 0f, -5f);
		// A kinematic trigger box 2 tall with its centre raised 1, so it spans y 0 to 2 above the
		// player's origin. The rigidbody is what lets this trigger report contacts with the module
		// slabs, which have none.
		Body(player, new Vector3(1f, 2f, 1f), true, true).center = new Vector3(0f, 1f, 0f);
		INFPlayer infPlayer = player.AddComponent<INFPlayer>();
		GameObject throwFrom = SceneKit.Obj("ThrowFrom", player);
		// Throws start 1 ahead of the player at y 2, the height of its box's top.
		throwFrom.transform.localPosition = new Vector3(0f, 2f, 1f);
		GameObject target = SceneKit.Obj("PlayerTarget", player);
		target.tag = "INFAMOUS PlayerTarget";
		// The aim point is 1.5 up, inside the player's box (y 0 to 2); it is tagged and also
		// stored in INFGameVariables.
		target.transform.localPosition = new Vector3(0f, 1.5f, 0f);
		Set(infPlayer, "worldCamera", world);
		Set(infPlayer, "throwFrom", throwFrom.transform);
		Set(infPlayer, "damageCooldown", 1f);
		// Gathers the player, its transform, its aim point and the world camera on one object for
		// other components to reach.
		INFGameVariables variables = SceneKit.Add<INFGameVariables>("INFGameVariables");
		variables.playerTransform = player.transform;
		variables.playerTarget = target.transform;
		variables.worldCamera = world;
		variables.player = infPlayer;

		// The camera follows splines carried by the player, leaning toward threats.
		INFGameMoveManager move = SceneKit.Add<INFGameMoveManager>("INFGameMoveManager");
		// Both camera splines are children of the player, so they travel with it; each has two
		// nodes. The current and starting splines are set to the same objects.
		Spline cameraPos = Path("CameraPosSpline", player, new Vector3(0f, 3f, -8f), new Vector3(0f, 3.5f, -7f));
		Spline cameraLookAt = Path("CameraLookAtSpline", player, new Vector3(0f, 3f, 10f), new Vector3(0f, 3f, 12f));
		Set(move, "controlCamera", world.transform);
		Set(move, "player", player.transform);
		Set(move, "positionSpeed", 30f);
		Set(move, "lookAtSpeed", 5f);
		Set(move, "cameraPosSpline", cameraPos);
		Set(move, "startingCameraPosSpline", cameraPos);
		Set(move, "cameraLookAtSpline", cameraLookAt);
		Set(move, "startingCameraLookAtSpline", cameraLookAt);
		// The threat pool is the NGUITargets object made near the top, found by name, so it must
		// already exist here.
		Set(move, "threatPools", new[] { SceneKit.Find("NGUITargets").transform });
		// The player and the move manager reference each other: move.player is the player's
		// transform, and the player's moveManager is move.
		Set(infPlayer, "moveManager", move);

		// The shoot button at the centre of the GUI, and the hold point of grabbed things.
		INFShootTrigger shoot = SceneKit.Add<INFShootTrigger>("ShootTrigger", ui);
		Set(shoot, "player", infPlayer);
		Set(shoot, "nGUICamera", gui);
		Set(shoot, "depth", 1f);
		// SpringRest and SpringTarget both sit 4 units in front of the world camera as its
		// children, so they follow the view; every grabbable fixer gets these two.
		GameObject springRest = SceneKit.Obj("SpringRest", world.gameObject);
		springRest.transform.localPosition = new Vector3(0f, 0f, 4f);
		GameObject springTarget = SceneKit.Obj("SpringTarget", world.gameObject);
		springTarget.transform.localPosition = new Vector3(0f, 0f, 4f);

		// Prefabs live under an inactive root, as assets do: they never wake themselves.
		GameObject prefabs = SceneKit.Obj("Prefabs");
		// Deactivated before anything is added under it, so the prefab objects built below are
		// inactive in the hierarchy and their components do not Awake here.
		prefabs.SetActive(false);
		INFPoolManager poolManager = SceneKit.Add<INFPoolManager>("INFPoolManager");

		GameObject grenade = SceneKit.Obj("ShockGrenade", prefabs);
		grenade.AddComponent<INFPoolObject>();
		// A 0.5 box with a rigidbody that is neither trigger nor kinematic, so physics can move it
		// when thrown. Gravity is off, as Body leaves it.
		Body(grenade, Vector3.one * 0.5f, false, false);
		INFShockGrenade shock = grenade.AddComponent<INFShockGrenade>();
		Set(shock, "throwPower", 2000f);
		// Four grenades. Each Pool call adds a child under the pool manager and sets its xOffset
		// to 10 times the child count; this first pool gets 10.
		Pool(poolManager, "ShockGrenadePool", grenade, 4);

		GameObject explosion = SceneKit.Obj("Electrosplosion", prefabs);
		// No collider or body is added. This pool, ElectrosplosionPool, is also the one the
		// billboard names as its poolName.
		explosion.AddComponent<INFPoolExplosion>();
		explosion.AddComponent<INFExplosion>();
		explosion.AddComponent<ParticleSystem>();
		Pool(poolManager, "ElectrosplosionPool", explosion, 4);

		GameObject rocket = SceneKit.Obj("Rocket", prefabs);
		rocket.AddComponent<INFPoolObject>();
		// Kinematic 0.3 boxes. The armed zombie fires from this pool by the name RocketPool.
		Body(rocket, Vector3.one * 0.3f, false, true);
		Grabbable(rocket, rocket.AddComponent<INFRocket>(), "RocketTarget", prefabs, springTarget, springRest);
		Pool(poolManager, "RocketPool", rocket, 3);

		GameObject rusher = SceneKit.Obj("Rusher", prefabs);
		rusher.AddComponent<INFPoolRusher>();
		// The same 1 x 2 x 1 box as the player, raised 1 so it stands on its origin.
		Body(rusher, new Vector3(1f, 2f, 1f), false, true).center = new Vector3(0f, 1f, 0f);
		INFEnemyRusher infRusher = rusher.AddComponent<INFEnemyRusher>();
		Set(infRusher, "visual", SceneKit.Add<MeshRenderer>("RusherVisual", rusher));
		Set(infRusher, "damage", 40f);
		infRusher.moves = true;
		infRusher.jumpRange = 20f;
		infRusher.speed = 3f;
		Grabbable(rusher, infRusher, "RusherTarget", prefabs, springTarget, springRest);
		// On the stickable layer, so the sticker minigame's hit mask, 1 << 8, includes it.
		rusher.layer = Stickable;
		Set(rusher.AddComponent<INFCZ2StickerHit>(), "poolName", "StickerPool");
		// The sticker-hit component added on the line above is the only one on the rusher, so
		// GetComponent returns that same component to set its second field.
		Set(rusher.GetComponent<INFCZ2StickerHit>(), "thisMoves", true);
		// A pool of one rusher; RusherSpawn in the first module draws from it by name.
		Pool(poolManager, "RusherPool", rusher, 1);

		GameObject pickup = SceneKit.Obj("Pickup", prefabs);
		pickup.AddComponent<INFPoolObject>();
		// Unlike most prefabs here, pickups get no collider or rigidbody; only pickUpRange is set.
		Set(pickup.AddComponent<INFPickup>(), "pickUpRange", 2f);
		Pool(poolManager, "PickupPool", pickup, 2);

		// A power pickup, which fills the special-power meter instead of scoring.
		GameObject powerPickup = SceneKit.Obj("PowerPickup", prefabs);
		powerPickup.AddComponent<INFPoolObject>();
		INFPickupPower power = powerPickup.AddComponent<INFPickupPower>();
		Set(power, "pickUpRange", 2f);
		Set(power, "powerValue", 10);
		Pool(poolManager, "PowerPickupPool", powerPickup, 1);

		GameObject obstacle = SceneKit.Obj("Obstacle", prefabs);
		obstacle.AddComponent<INFPoolObject>();
		// A 1-unit kinematic box. ObstacleSpawn places it at local y 0.5 in the first module, so
		// its box spans y 0 to 1 when spawned there.
		Body(obstacle, Vector3.one, false, true);
		Grabbable(obstacle, obstacle.AddComponent<INFObstacle>(), "ObstacleTarget", prefabs, springTarget, springRest);
		Pool(poolManager, "ObstaclePool", obstacle, 1);

		GameObject appache = SceneKit.Obj("Appache", prefabs);
		appache.AddComponent<INFPoolAppache>();
		// A 3 x 2 x 3 box with no centre offset, so it is centred on the helicopter's origin.
		Body(appache, new Vector3(3f, 2f, 3f), false, true);
		INFEnemyAppache infAppache = appache.AddComponent<INFEnemyAppache>();
		INFWaypointControlled flight = appache.AddComponent<INFWaypointControlled>();
		Set(flight, "rocketGuy", infAppache);
		// The flight controller and the helicopter point at each other: flight.rocketGuy is the
		// helicopter, and its movementController is flight.
		infAppache.movementController = flight;
		infAppache.maxRange = 40f;
		infAppache.minRange = 5f;
		infAppache.cooldown = 1f;
		// Two launch points, 1.5 to either side, 0.5 down and 1 ahead.
		Set(infAppache, "missilePointR", Point("MissilePointR", appache, new Vector3(1.5f, -0.5f, 1f)));
		Set(infAppache, "missilePointL", Point("MissilePointL", appache, new Vector3(-1.5f, -0.5f, 1f)));
		Set(infAppache, "rocketLaunch", Sfx("RocketLaunch", appache));
		Grabbable(appache, infAppache, "AppacheTarget", prefabs, springTarget, springRest);
		appache.layer = Stickable;
		// Stickable like the rusher, but its sticker-hit component does not get thisMoves set.
		Set(appache.AddComponent<INFCZ2StickerHit>(), "poolName", "StickerPool");
		Pool(poolManager, "AppachePool", appache, 1);

		GameObject zombie = SceneKit.Obj("ZombieArmed", prefabs);
		INFPoolZombieArmed zombieLink = zombie.AddComponent<INFPoolZombieArmed>();
		Body(zombie, new Vector3(1f, 2f, 1f), false, true).center = new Vector3(0f, 1f, 0f);
		INFZombieArmed armed = zombie.AddComponent<INFZombieArmed>();
		// The pool link and the zombie point at each other: zombieLink.zombie is armed, and
		// armed.poolLink is zombieLink.
		Set(zombieLink, "zombie", armed);
		// One Animation holds a looping 1 s Idle clip and a 0.5 s Shoot clip; the two name fields
		// below must match these clip names.
		Set(armed, "zombieAnimation", SceneKit.Anim(zombie, SceneKit.Clip("Idle", 1f, WrapMode.Loop), SceneKit.Clip("Shoot", 0.5f)));
		Set(armed, "zombieIdleName", "Idle");
		Set(armed, "zombieShootName", "Shoot");
		Set(armed, "poolLink", zombieLink);
		Set(armed, "lookFrom", zombie.transform);
		Set(armed, "fireFrom", Point("FireFrom", zombie, new Vector3(0f, 1.5f, 0.5f)));
		// Shoots with rockets taken from RocketPool, the pool the rocket prefab fills.
		Set(armed, "rocketPoolName", "RocketPool");
		Set(armed, "muzzleFlare", SceneKit.Add<ParticleSystem>("MuzzleFlare", zombie));
		Pool(poolManager, "ZombiePool", zombie, 1);

		GameObject lampPole = SceneKit.Obj("LampPole", prefabs);
		lampPole.AddComponent<INFPoolLampPole>();
		lampPole.AddComponent<INFLampPole>();
		// A trigger without rigidbody (body is false). It is 6 tall and raised 3, so it spans y 0
		// to 6 from the pole's base.
		Body(lampPole, new Vector3(0.5f, 6f, 0.5f), true, false, false).center = new Vector3(0f, 3f, 0f);
		Pool(poolManager, "LampPolePool", lampPole, 2);

		// The level: two modules loaded at setup, the pool the tier manager streams from (four: the one
		// behind, the one the player is in and two ahead), and a billboard in the first module.
		GameObject level = SceneKit.Obj("Level");
		INFTierManager tiers = SceneKit.Add<INFTierManager>("TierManager", level);
		INFModulePool modulePool = SceneKit.Add<INFModulePool>("ModulePool", level);
		// The two start modules load on awake and lie end to end: each is 40 long, so the second
		// starts at z 40, where the first's end anchor is.
		INFLevelModule m0 = Module("Module_Start", level, tiers, true, new Vector3(0f, 0f, 0f));
		INFLevelModule m1 = Module("Module_Second", level, tiers, true, new Vector3(0f, 0f, 40f));
		m0.nextModule = m1;
		m1.previousModule = m0;
		// The four streamed modules do not load on awake. They wait far along x, 100 apart from x
		// 1000, away from the track at x 0.
		INFLevelModule[] pooled =
		{
			Module("Module_A", modulePool.gameObject, tiers, false, new Vector3(1000f, 0f, 0f)),
			Module("Module_B", modulePool.gameObject, tiers, false, new Vector3(1100f, 0f, 0f)),
			Module("Module_C", modulePool.gameObject, tiers, false, new Vector3(1200f, 0f, 0f)),
			Module("Module_D", modulePool.gameObject, tiers, false, new Vector3(1300f, 0f, 0f)),
		};
		// The pool's entries are each pooled module's INFPoolObject, and each entry is pointed
		// back at the pool. These modules are made directly, not through Pool, so both links are
		// set by hand.
		modulePool.mPool = Array.ConvertAll(pooled, m => m.GetComponent<INFPoolObject>());
		foreach (INFPoolObject p in modulePool.mPool) p.pool = modulePool;
		// One tier, the module pool, with 100 as its spawn count; both arrays have one entry.
		Set(tiers, "tiers", new INFPool[] { modulePool });
		Set(tiers, "spawnsInTier", new[] { 100 });
		// Replaces the empty spawns array that Module gave m0. Positions are local to the module:
		// the pickup at z 15, the obstacle at 20 and the rusher at 30, all within its 40 length.
		Set(m0, "spawns", new INFSpawn[]
		{
			Spawn("RusherSpawn", m0, "RusherPool", new Vector3(5f, 0f, 30f)),
			Spawn("PickupSpawn", m0, "PickupPool", new Vector3(0f, 1f, 15f)),
			Spawn("ObstacleSpawn", m0, "ObstaclePool", new Vector3(-3f, 0.5f, 20f)),
		});
		// Local (0, 8, 30) in the second module, which sits at z 40, puts this spawn at world (0,
		// 8, 70). The waypoints are children of the spawn, so Waypoint1 at local (6, 2, 10) ends
		// up at world (6, 10, 80).
		INFSpawn appacheSpawn = Spawn("AppacheSpawn", m1, "AppachePool", new Vector3(0f, 8f, 30f));
		Set(appacheSpawn, "waypoints", new[]
		{
			Point("Waypoint1", appacheSpawn.gameObject, new Vector3(6f, 2f, 10f)),
			Point("Waypoint2", appacheSpawn.gameObject, new Vector3(-30f, 10f, 20f)),
		});
		// Uses the generic overload so the spawn is typed INFSpawnZombieArmed and its own fields
		// can be set.
		INFSpawnZombieArmed zombieSpawn = Spawn<INFSpawnZombieArmed>("ZombieSpawn", m1, "ZombiePool", new Vector3(-4f, 0f, 30f));
		Set(zombieSpawn, "shots", 3);
		Set(zombieSpawn, "cooldown", 1f);
		Set(zombieSpawn, "spotDistance", 30f);
		// Replaces the empty spawns array that Module gave m1.
		Set(m1, "spawns", new INFSpawn[]
		{
			appacheSpawn,
			zombieSpawn,
			Spawn("LampPoleSpawn", m1, "LampPolePool", new Vector3(0f, 0f, 10f)),
			Spawn("PowerPickupSpawn", m1, "PowerPickupPool", new Vector3(0f, 1f, 20f)),
		});

		// The billboard is 2 up at local z 36 of the first module, 4 short of its end. Its 6 x 4 x
		// 2 box gets no rigidbody.
		INFAddSign sign = SceneKit.Add<INFAddSign>("Billboard", m0.gameObject);
		sign.transform.localPosition = new Vector3(0f, 2f, 36f);
		Body(sign.gameObject, new Vector3(6f, 4f, 2f), false, false, false);
		MeshRenderer screen = sign.gameObject.AddComponent<MeshRenderer>();
		screen.sharedMaterial.SetVector("_echoUV", new Vector4(0f, 0f, 1f, 1f));
		screen.sharedMaterial.SetFloat("_echoMix", 1f);
		Set(sign, "signRenderer", screen);
		Set(sign, "cokeFountainPoint", SceneKit.Obj("FountainPoint", sign.gameObject).transform);
		// Names the explosion pool made above.
		Set(sign, "poolName", "ElectrosplosionPool");
		Set(sign, "uvScrollSpeed", 0.1f);
		Set(sign, "flashTime", 0.5f);
		Set(sign, "requiredHits", 2);
		Set(sign, "score", 100f);
		Set(sign, "special", 10);

		// Achievements: a completed one sends its analytics event, shows the pop-up and adds token progress.
		AchievementManager achievements = SceneKit.Add<AchievementManager>("AchievementManager");
		// Two achievements; their IDs are the ones PlayedBoth and the rushers-in-one-throw counter
		// use below.
		achievements.achievements = new[]
		{
			Achievement("INFPlayedBoth", AchievementCategory.INF),
			Achievement("INFRushersInOneThrow", AchievementCategory.INF),
		};
		achievements.flurryEvent = Flurry<FlurryEventParams>(achievements.gameObject, "Achievement Unlocked");
		achievements.achievementPopUp = SceneKit.PopUp(ui);
		SceneKit.Add<TokenManager>("TokenManager");
		// The counter for INFRushersInOneThrow, with the number 3, is kept by the quick reference
		// manager, and its object sits under that manager's.
		quick.infObstacleAchievementKillRushersInThrow = Counter(SceneKit.Obj("RushersInOneThrow", quick.gameObject), "INFRushersInOneThrow", 3);

		// Bonus game 1: a board on the plane 10 in front of its camera, catching pickups that fall from
		// the lower half of an ellipse; missed ones fall into the remover below.
		GameObject cz1Rig = cz1.gameObject;
		Camera cz1Camera = SceneKit.Add<Camera>("CZ1Camera", cz1Rig);
		// With the camera at z -10 and the board at z 0, the board's plane is 10 in front of the
		// camera, which is the screenDepth given to the control. The board is 3 below the camera.
		cz1Camera.transform.position = new Vector3(0f, -100f, -10f);
		GameObject board = SceneKit.Obj("HoverBoard", cz1Rig);
		board.transform.position = new Vector3(0f, -103f, 0f);
		// A kinematic trigger, so it detects pickups without being pushed by them.
		Body(board, new Vector3(3f, 1f, 1f), true, true);
		board.AddComponent<INFCZ1PlayerPickUpTrigger>();
		INFCZ1HoverBoardControl control = board.AddComponent<INFCZ1HoverBoardControl>();
		Set(control, "miniGameCamera", cz1Camera);
		Set(control, "screenDepth", 10f);
		Set(control, "speed", 5f);
		Set(board.AddComponent<INFCZ1LocalFreeze>(), "FreezeLocalPositionZ", true);
		INFCZ1PlayerReset reset = board.AddComponent<INFCZ1PlayerReset>();
		Set(reset, "cole", SceneKit.Obj("Cole", board).transform);
		Set(reset, "JackAndDaxter", SceneKit.Obj("JackAndDaxter", board).transform);
		GameObject remover = SceneKit.Obj("PickupRemover", cz1Rig);
		// 5 below the board and 40 wide, a trigger without rigidbody, for pickups that fall past
		// the board.
		remover.transform.position = new Vector3(0f, -108f, 0f);
		Body(remover, new Vector3(40f, 1f, 10f), true, false, false);
		remover.AddComponent<INFCZ1RemovePickUpTrigger>();

		GameObject czPickup = SceneKit.Obj("CZPickup", prefabs);
		czPickup.AddComponent<INFCZPoolPickUp>();
		Set(czPickup.AddComponent<INFCZPickup>(), "cameraName", "CZ1Camera");
		// Body gives the pickup a rigidbody with gravity off; gravity is turned back on here, with
		// drag 2 to slow the fall.
		Rigidbody falling = Body(czPickup, Vector3.one * 0.5f, false, false).attachedRigidbody;
		falling.useGravity = true;
		falling.drag = 2f;
		// Eight pickups; the spawner is handed this pool object, not its name.
		INFPool czPickups = Pool(poolManager, "CZPickupPool", czPickup, 8);
		INFCZPickUpSpawner spawner = SceneKit.Add<INFCZPickUpSpawner>("PickupSpawner", cz1Rig);
		// At y -100, the camera's height and 3 above the board.
		spawner.transform.position = new Vector3(0f, -100f, 0f);
		Set(spawner, "pickupPool", czPickups);
		Set(spawner, "spawnPoint", SceneKit.Obj("SpawnPoint", spawner.gameObject).transform);
		Set(spawner, "spawnTarget", SceneKit.Obj("SpawnTarget", spawner.gameObject).transform);
		Set(spawner, "spacing", 0.5f);
		Set(spawner, "circleSizeX", 3f);
		Set(spawner, "circleSizeY", 2f);
		Set(spawner, "changeOffsetTime", 2f);
		INFLineRendererTargets line = SceneKit.Add<INFLineRendererTargets>("BoardLine", cz1Rig);
		Set(line, "lineRenderer", line.gameObject.AddComponent<LineRenderer>());
		Set(line, "start", board.transform);
		// The end is found by the name SpawnPoint, so the lookup finds whichever object with that
		// name comes first.
		Set(line, "end", SceneKit.Find("SpawnPoint").transform);
		// PlayedBoth makes one achievement object under each bonus game; both use the ID
		// INFPlayedBoth and both check the two played flags.
		Set(cz1, "hasPlayedAchievements", new[] { PlayedBoth(cz1Rig) });

		// Bonus game 2: clicks throw stickers from the world camera at what is on the stickable layer.
		GameObject sticker = SceneKit.Obj("Sticker", prefabs);
		sticker.AddComponent<INFPoolObject>();
		INFCZ2Sticker infSticker = sticker.AddComponent<INFCZ2Sticker>();
		Set(infSticker, "removeDistance", 30f);
		Set(infSticker, "randomRotation", 20f);
		INFPool stickers = Pool(poolManager, "StickerPool", sticker, 4);
		INFCZ2SackBoyMiniGame sackBoy = SceneKit.Add<INFCZ2SackBoyMiniGame>("SackBoyMiniGame", cz2.gameObject);
		Set(sackBoy, "useCamera", world);
		// The hit mask is 1 << 8 = 256, the layer given to rushers, helicopters and the billboard.
		Set(sackBoy, "stickerHitLayers", (LayerMask)(1 << Stickable));
		Set(sackBoy, "defaultStickerPool", stickers);
		Set(sackBoy, "stickerRange", 100f);
		Set(sackBoy, "stickerSound", "Sticker");
		// The billboard is moved onto the stickable layer here, after the sticker setup.
		sign.gameObject.layer = Stickable;
		Set(cz2, "hasPlayedAchievements", new[] { PlayedBoth(cz2.gameObject) });

		// The pools of grabbables were filled in the editor, their targets under NGUITargets, and the
		// camera's threats found among those targets, as the scene saves them.
		foreach (string name in new[] { "RocketPool", "RusherPool", "ObstaclePool", "AppachePool" })
		{
			INFPool filled = SceneKit.Find(name).GetComponent<INFPool>();
			// These are the four pools whose prefabs got a Grabbable fixer. Pool turned
			// populateOnAwake on; it is turned off here, and Populate then FixPool run now, in
			// that order.
			Set(filled, "populateOnAwake", false);
			EditorCall(filled, "Populate");
			EditorCall(filled, "FixPool");
		}
		// Runs after the loop, so the move manager sees what Populate and FixPool made.
		EditorCall(move, "FindThreats");

		// Level tools: a billboard spawner, and a factory with one building of box parts.
		GameObject signPrefab = SceneKit.Obj("BillboardPrefab", prefabs);
		// Only a box, with the same size as the spawner's size field below and the billboard's
		// box.
		signPrefab.AddComponent<BoxCollider>().size = new Vector3(6f, 4f, 2f);
		INFAddSignSpawn signSpawn = SceneKit.Add<INFAddSignSpawn>("AddSignSpawn", level);
		signSpawn.transform.position = new Vector3(10f, 2f, 60f);
		Set(signSpawn, "prefab", signPrefab);
		Set(signSpawn, "size", new Vector3(6f, 4f, 2f));
		INFBuildingFactory factory = SceneKit.Add<INFBuildingFactory>("INFBuildingFactory");
		INFBuilding building = SceneKit.Add<INFBuilding>("Building", factory.gameObject);
		building.gameObject.AddComponent<BoxCollider>();
		GameObject parts = SceneKit.Obj("BuildingParts", factory.gameObject);
		// Three floor kinds: ground floors 4 tall with two parts, middle floors 3 tall with two
		// parts, and a roof 1 tall with one part.
		Set(building, "groundFloor", Floor("GroundFloors", parts, 4f, "Shop", "Bank"));
		Set(building, "middleFloors", Floor("MiddleFloors", parts, 3f, "Offices", "Flats"));
		Set(building, "roof", Floor("Roofs", parts, 1f, "Roof"));
	}

	/// <summary>
	/// Layer 8; the masks built from it are 1 &lt;&lt; Stickable.
	/// </summary>
	const int Stickable = 8;

	/// <summary>Runs a method of the component as the designer did in the editor before saving the scene.</summary>
	static void EditorCall(object target, string method)
	{
		// Looks the method up by name among public and non-public instance methods and invokes it
		// with no arguments. A name that matches nothing makes GetMethod return null, so the call
		// throws; an overloaded name makes GetMethod throw AmbiguousMatchException.
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
	}

	/// <summary>An achievement for having played both bonus games, checked by each of them.</summary>
	static CheckBoolsAchievement PlayedBoth(GameObject parent)
	{
		CheckBoolsAchievement played = SceneKit.Add<CheckBoolsAchievement>("PlayedBothAchievement", parent);
		played.bools = new[] { "INFCZ1_Played", "INFCZ2_Played" };
		played.achievementID = "INFPlayedBoth";
		return played;
	}

	/// <summary>A module: a box 40 long along +z, its trigger a slab at ground level across its start,
	/// so that what flies above (grenades, rockets) streams nothing.</summary>
	static INFLevelModule Module(string name, GameObject parent, INFTierManager tiers, bool loadOnAwake, Vector3 position)
	{
		GameObject go = SceneKit.Obj(name, parent);
		go.transform.position = position;
		// loadOnAwake goes on the module's pool component: true for the two start modules, false
		// for the four pooled ones.
		go.AddComponent<INFPoolLevelModule>().loadOnAwake = loadOnAwake;
		BoxCollider slab = go.AddComponent<BoxCollider>();
		slab.isTrigger = true;
		// A centre of 0.5 and depth of 1 make the slab cover local z 0 to 1. A height of 2 about y
		// 0 covers -1 to 1, and a width of 20 covers x -10 to 10.
		slab.center = new Vector3(0f, 0f, 0.5f);
		slab.size = new Vector3(20f, 2f, 1f);
		GameObject start = SceneKit.Obj("StartAnchor", go);
		GameObject end = SceneKit.Obj("EndAnchor", go);
		// The end anchor is 40 ahead, where the spline's last node is, so modules placed 40 apart
		// meet end to start.
		end.transform.localPosition = new Vector3(0f, 0f, 40f);
		INFLevelModule module = go.AddComponent<INFLevelModule>();
		Set(module, "startAnchor", start.transform);
		Set(module, "endAnchor", end.transform);
		Set(module, "mTierManager", tiers);
		// Starts empty; Build replaces it for the two start modules, which have spawns.
		Set(module, "spawns", new INFSpawn[0]);
		// Runs from the start anchor to the end anchor. Spawn hands this spline to every spawn in
		// the module.
		module.spline = Path("Spline", go, Vector3.zero, new Vector3(0f, 0f, 40f));
		return module;
	}

	/// <summary>A spline under the parent through nodes at the local points.</summary>
	static Spline Path(string name, GameObject parent, params Vector3[] points)
	{
		Spline spline = SceneKit.Add<Spline>(name, parent);
		foreach (Vector3 p in points)
		{
			// Every node gets the same name, the spline's name plus "Node", so nodes are told
			// apart by their order in splineNodesArray, which follows the order of the points.
			SplineNode node = SceneKit.Add<SplineNode>(name + "Node", spline.gameObject);
			node.transform.localPosition = p;
			spline.splineNodesArray.Add(node);
		}
		return spline;
	}

	static Transform Point(string name, GameObject parent, Vector3 localPosition)
	{
		// Returns the transform so it can go straight into fields and waypoint arrays.
		Transform point = SceneKit.Obj(name, parent).transform;
		point.localPosition = localPosition;
		return point;
	}

	static INFSpawn Spawn(string name, INFLevelModule module, string poolName, Vector3 localPosition)
	{
		return Spawn<INFSpawn>(name, module, poolName, localPosition);
	}

	static T Spawn<T>(string name, INFLevelModule module, string poolName, Vector3 localPosition) where T : INFSpawn
	{
		T spawn = SceneKit.Add<T>(name, module.gameObject);
		spawn.transform.localPosition = localPosition;
		// Each spawn gets its pool's name and its module's spline.
		Set(spawn, "poolName", poolName);
		Set(spawn, "spline", module.spline);
		return spawn;
	}

	/// <summary>A pool under the manager that fills itself from the prefab at setup.</summary>
	static INFPool Pool(INFPoolManager manager, string name, GameObject prefab, int size)
	{
		INFPool pool = SceneKit.Add<INFPool>(name, manager.gameObject);
		// GetComponent finds the pooled object by type, so a prefab without an INFPoolObject
		// component yields none.
		pool.pooledObject = prefab.GetComponent<INFPoolObject>();
		pool.prePooledObjects = size;
		// childCount is read after this pool's own object is under the manager, so the first pool
		// gets 10 and the second 20; StickerPool, the twelfth, gets 120.
		pool.xOffset = manager.transform.childCount * 10f;
		// Set for every pool; the four grabbable pools have it turned off again at the end of
		// Build, after they are filled.
		Set(pool, "populateOnAwake", true);
		return pool;
	}

	/// <summary>A box collider, with a rigidbody when body is set (kinematic or not, no gravity).</summary>
	static BoxCollider Body(GameObject go, Vector3 size, bool trigger, bool kinematic, bool body = true)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		// When body is false, only the collider is added and the kinematic argument has no effect.
		if (body)
		{
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.isKinematic = kinematic;
			// Gravity is always off here; the falling bonus pickup turns it back on after the
			// call.
			rb.useGravity = false;
		}
		return box;
	}

	/// <summary>The recipe FixPool follows to give a pooled grabbable its on-screen target.</summary>
	static void Grabbable(GameObject go, INFGrabbable grabbable, string targetName, GameObject prefabs, GameObject springTarget, GameObject springRest)
	{
		// Each call makes a new UI target prefab under the prefabs root, with its own grab
		// component and box collider. The two spring points are shared by every fixer.
		INFGrabbableFixer fixer = go.AddComponent<INFGrabbableFixer>();
		fixer.grabbable = grabbable;
		fixer.targetUIPrefab = SceneKit.Obj(targetName, prefabs);
		fixer.targetUIPrefab.AddComponent<INFGrabNGUI>();
		fixer.targetUIPrefab.AddComponent<BoxCollider>();
		fixer.springTarget = springTarget.transform;
		fixer.springRest = springRest.transform;
	}

	/// <summary>A floor kind for INFBuilding: box parts of that height, each with its end on top.</summary>
	static INFBuildingModule Floor(string name, GameObject parent, float height, params string[] partNames)
	{
		INFBuildingModule floor = SceneKit.Add<INFBuildingModule>(name, parent);
		// One part per name, in the order given; each part's end child is placed at the floor
		// height above the part.
		floor.possibleParts = Array.ConvertAll(partNames, partName =>
		{
			INFBuildingPart part = SceneKit.Add<INFBuildingPart>(partName, floor.gameObject);
			part.gameObject.AddComponent<MeshRenderer>();
			part.end = SceneKit.Obj(partName + "End", part.gameObject).transform;
			part.end.localPosition = new Vector3(0f, height, 0f);
			return part;
		});
		return floor;
	}
}
