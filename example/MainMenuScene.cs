/*
 * Builds the MainMenu and Loading scenes in code through SceneKit, creating objects and components
 * and wiring their fields. Build makes the services, the NGUI panels, the intro fade and logo, the
 * island with its intro and cameras, the game buttons and the AR scan targets. It hands the
 * achievements, the achievements menu, the game buttons, the download button, the image targets,
 * the options, the sound button and the info screens to the static helpers below it. Several
 * string IDs set here must match each other across the file: sound IDs, scan image names,
 * animation clip names and category names.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>The MainMenu scene, where the app starts: the island, its intro, the menu panels and the
/// services that the menu's scripts reach through their static instances.</summary>
static class MainMenuScene
{
	[Scene("MainMenu")]
	static void Build()
	{
		// Services.
		SceneKit.Add<MusicHandler>("MusicHandler");
		AudioManager audio = SceneKit.Add<AudioManager>("AudioManager");
		// The IDs "IntroThunder" and "SackboyScream" are the audioIDs that introAudioInfo plays
		// later in Build, so renaming one means renaming both.
		Sfx("IntroThunder", audio.gameObject, 2f);
		Sfx("SackboyScream", audio.gameObject, 1f);
		AssetBundleManager bundles = SceneKit.Add<AssetBundleManager>("AssetBundleManager");
		// LBPK is the only game listed and the only one that can be unlocked. It is also the only
		// button below built as not prepackaged and given Downloadable.
		bundles.games = new[] { new AssetBundleGame { gameID = "LBPK", unlockable = true } };
		bundles.pointsToUnlockGame = 100000f;
		bundles.assetBundleDownloadErrorLocalizationID = "MAIN MENU ERROR DOWNLOAD";

		// The menu itself, the NGUI root with the panels, the fade from black, the logo and the pop-up.
		MainMenuManager menu = SceneKit.Add<MainMenuManager>("MainMenuManager");
		GameObject ui = SceneKit.Obj("UI Root");
		// The error event component sits on the menu's own object and is reported under the event
		// name "Main Menu Error".
		menu.flurryEventError = SceneKit.Add<FlurryEventError>("FlurryEventError", menu.gameObject);
		menu.flurryEventError.eventName = "Main Menu Error";
		menu.assetBundleUpdateErrorLocalizationID = "MAIN MENU ERROR UPDATE";
		// The info file's address is UpdateServer.Address followed by "/LBPKBundleInfo.txt".
		menu.updateInformationDownloadURL = UpdateServer.Address + "/LBPKBundleInfo.txt";
		menu.introMusic = SceneKit.Sound("IntroMusic", 20f);
		menu.mainMenuMusic = SceneKit.Sound("MainMenuMusic", 60f);

		PanelManager panels = SceneKit.Add<PanelManager>("PanelManager", ui);
		// The general container is shared: all four game-menu panels below use it together with
		// their own container, which has a 0.8 value instead of 0.5.
		PanelTransitionContainer general = Container("GeneralGameMenu", ui, 0.5f);
		menu.generalGameMenuTransitionContainer = general;
		menu.lbpkGameMenuTransitionContainer = Container("LBPKGameMenu", ui, 0.8f);
		menu.infamousGameMenuTransitionContainer = Container("INFGameMenu", ui, 0.8f);
		menu.unchartedGameMenuTransitionContainer = Container("UNCGameMenu", ui, 0.8f);
		menu.gravityRushGameMenuTransitionContainer = Container("GRGameMenu", ui, 0.8f);
		PanelTransitionContainer islandMenu = Container("IslandMenu", ui, 0.5f);
		PanelTransitionContainer infoScreen = Container("InfoScreen", ui, 0.5f);
		PanelTransitionContainer achievementsMenu = Container("AchievementsMenu", ui, 0.5f);
		// Each panel is registered under a string name.
		panels.panels = new[]
		{
			Panel("Cinematic", Container("CinematicBars", ui, 0.5f)),
			Panel("MainMenu", islandMenu),
			Panel("FadeOut", Container("FadeToBlack", ui, 0.5f)),
			Panel("Updater", Container("UpdaterMessage", ui, 0.5f)),
			Panel("LBPKGameMenu", general, menu.lbpkGameMenuTransitionContainer),
			Panel("INFGameMenu", general, menu.infamousGameMenuTransitionContainer),
			Panel("UNCGameMenu", general, menu.unchartedGameMenuTransitionContainer),
			Panel("GRGameMenu", general, menu.gravityRushGameMenuTransitionContainer),
			Panel("LBPKComingSoon", Container("LBPKComingSoon", ui, 0.5f)),
			Panel("INFComingSoon", Container("INFComingSoon", ui, 0.5f)),
			Panel("GRComingSoon", Container("GRComingSoon", ui, 0.5f)),
			Panel("AchievementsMenu", achievementsMenu),
			Panel("UpdateInformation", Container("UpdateInformation", ui, 0.5f)),
			Panel("InfoScreen", infoScreen),
			Panel("DownloadConfirmation", DownloadConfirmation(ui)),
			Panel("ARIntro", Container("ARIntro", ui, 0.5f)),
			Panel("ARIntroLBPK", Container("ARIntroLBPK", ui, 0.5f)),
			Panel("AR", Container("ARScanning", ui, 0.5f)),
			Panel("ARUnlockSuccess", Container("ARUnlockSuccess", ui, 0.5f)),
		};
		// Builds the achievement manager, its analytics event and its pop-up under the UI root.
		// This is separate from the achievements menu pages built on the next line.
		Achievements(ui);
		// The menu gets the AchievementPages root, which holds one page per list of categories.
		menu.achievementManagerRoot = AchievementsMenu(achievementsMenu.gameObject);
		TokenManager tokens = SceneKit.Add<TokenManager>("TokenManager");
		// The token scan ID "TokenCard" set below is also the image name of the TokenTargets root
		// in the AR setup at the end of Build.
		tokens.tokenHUD = Container("TokenHUD", ui, 0.3f);
		tokens.tokenLabel = SceneKit.Add<UILabel>("TokenCount", tokens.tokenHUD.gameObject);
		tokens.progressSlider = SceneKit.Add<UISlider>("TokenProgress", tokens.tokenHUD.gameObject);
		tokens.scanImageIDs = new[] { "TokenCard" };
		Options(islandMenu.gameObject);
		InfoScreens(infoScreen.gameObject);
		GUIPopUp popUp = SceneKit.Add<GUIPopUp>("GUIPopUp", ui);
		popUp.popUpContainer = Container("PopUpWindow", popUp.gameObject, 0.3f);
		popUp.titleLabel = SceneKit.Add<UILabel>("PopUpTitle", popUp.popUpContainer.gameObject);
		popUp.messageLabel = SceneKit.Add<UILabel>("PopUpMessage", popUp.popUpContainer.gameObject);
		popUp.closeButton = SceneKit.Obj("PopUpCloseButton", popUp.popUpContainer.gameObject);
		popUp.closeButtonLabel = SceneKit.Add<UILabel>("PopUpCloseButtonLabel", popUp.closeButton);
		popUp.closeButtonLabel.text = "OK";

		// The black sprite starts opaque. Its TweenColor waits 1.5 s and then fades to transparent
		// black over 1 s, so the scene shows from 2.5 s onward.
		UISprite black = SceneKit.Add<UISprite>("InitialBlack", ui);
		black.color = Color.black;
		menu.initialBlack = black.gameObject.AddComponent<TweenColor>();
		menu.initialBlack.from = Color.black;
		menu.initialBlack.to = new Color(0f, 0f, 0f, 0f);
		menu.initialBlack.duration = 1f;
		menu.initialBlack.delay = 1.5f;
		// The logo's alpha tweens from 0 to 1 over 0.5 s.
		TweenAlpha logo = SceneKit.Add<UISprite>("Logo", ui).gameObject.AddComponent<TweenAlpha>();
		logo.from = 0f;
		logo.to = 1f;
		logo.duration = 0.5f;
		menu.logoTween = logo;

		// The island, its intro and the cameras.
		GameObject island = SceneKit.Obj("Island");
		// The input component lives on a child named IslandInput, but the transform it turns is
		// the island itself.
		menu.islandController = SceneKit.Add<IslandController>("IslandInput", island);
		menu.islandController.targetTransform = island.transform;
		// The engine turns the island by radians here: one degree a unit keeps the idle spin at 2 degrees a second.
		menu.islandController.rotationSpeed = Mathf.Deg2Rad;
		menu.threeDCamera = SceneKit.Add<Camera>("3DCamera");
		Camera closeUp = SceneKit.Add<Camera>("IntroCloseUpCamera");
		menu.menuCameraRoot = SceneKit.Obj("MenuCameraRoot").transform;
		// The menu camera root sits 6 up and 14 back, pitched 20 degrees down towards the island.
		menu.menuCameraRoot.position = new Vector3(0f, 6f, -14f);
		menu.menuCameraRoot.rotation = Quaternion.Euler(20f, 0f, 0f);
		GameObject introCameraRoot = SceneKit.Obj("IntroCameraRoot");
		menu.islandIntroCameraRoot = introCameraRoot.transform;
		GameObject sackboy = SceneKit.Obj("Sackboy", island);
		// Two intro clips run together: 10 s on the camera root and 9 s on Sackboy, who is a child
		// of the island.
		menu.islandIntroAnimationNodes = new[]
		{
			SceneKit.Anim(introCameraRoot, SceneKit.Clip("Intro", 10f)),
			SceneKit.Anim(sackboy, SceneKit.Clip("Intro", 9f)),
		};
		// Cameras switch by frame count. The 3D camera is on from frame 0, the close-up takes over
		// from frame 120, and the 3D camera returns at frame 210.
		menu.introCameraInfo = new[]
		{
			new MainMenuManager.IntroCameraInfo { frameCount = 0, cameraToEnable = menu.threeDCamera, cameraToDisable = closeUp },
			new MainMenuManager.IntroCameraInfo { frameCount = 120, cameraToEnable = closeUp, cameraToDisable = menu.threeDCamera },
			new MainMenuManager.IntroCameraInfo { frameCount = 210, cameraToEnable = menu.threeDCamera, cameraToDisable = closeUp },
		};
		// Delays are in seconds: thunder at 2 s and the scream at 5 s. The zap particles start at
		// 4 s and last 1 s.
		menu.introAudioInfo = new[]
		{
			new MainMenuManager.IntroAudioInfo { delay = 2f, audioID = "IntroThunder" },
			new MainMenuManager.IntroAudioInfo { delay = 5f, audioID = "SackboyScream" },
		};
		menu.zapParticle = SceneKit.Add<ParticleSystem>("ZapParticle", island);
		menu.particleDelay = 4f;
		menu.particleDuration = 1f;
		menu.cloudParticle = SceneKit.Add<ParticleSystem>("CloudParticle", island);
		GameObject introLogo = SceneKit.Obj("IntroLogo", ui);
		menu.introLogoAnimation = SceneKit.Anim(introLogo, SceneKit.Clip("LogoIntro", 2f));
		// The logo intro starts after 7 s and its clip is 2 s long, so it ends around 9 s.
		menu.introLogoAnimationDelay = 7f;
		menu.sackboyFaceRenderer = SceneKit.Add<MeshRenderer>("SackboyFace", sackboy);
		menu.sackboyScaredFaceOffset = new Vector2(0.5f, 0f);

		// The game buttons around the island: the one nearest the spot in front of the camera shows.
		Transform spot = SceneKit.Obj("ButtonSpot").transform;
		// Each button stands 3 above a place 5 from the island's centre, so a button sits at
		// height 3 and radius 5. If the island sits at the origin unturned, the 0-degree INF
		// button is exactly on this spot.
		spot.position = new Vector3(0f, 3f, -5f);
		// The arguments are name, game ID, angle and whether the game is prepackaged. INF is 1 at
		// 0°, LBPK 0 at 90°, UNC 2 at 180° and GR 3 at 270°.
		GameButton("INFButton", island, spot, 1, 0f, true);
		Downloadable(GameButton("LBPKButton", island, spot, 0, 90f, false).gameObject, 0);
		GameButton("UNCButton", island, spot, 2, 180f, true);
		GameButton("GRButton", island, spot, 3, 270f, true);
		// The listener goes on the 3D camera, and the sound button turns that listener off and on.
		Sound(islandMenu.gameObject, menu.threeDCamera.gameObject.AddComponent<AudioListener>());
		SceneKit.Add<ResetGame>("ResetButton", islandMenu.gameObject);

		// The AR scan: its cameras and the image targets of each scan type.
		menu.camerasToDeactivateOnAR = new[] { menu.threeDCamera };
		menu.arManager = SceneKit.Add<ARManager>("ARManager");
		menu.arManager.arCameraObject = SceneKit.Add<Camera>("ARCamera", menu.arManager.gameObject).gameObject;
		menu.arManager.bgCameraObject = SceneKit.Add<Camera>("BGCamera", menu.arManager.gameObject).gameObject;
		// Three scan entries: the first has no object roots, the second holds the token card
		// target, and the third holds the two LBPK unlock images.
		menu.arManager.scanImageInfo = new[]
		{
			new ARManager.ScanImageInfo { objectRoots = new GameObject[0] },
			new ARManager.ScanImageInfo { objectRoots = new[] { ImageTargets("TokenTargets", menu.arManager, "TokenCard") } },
			new ARManager.ScanImageInfo { objectRoots = new[] { ImageTargets("LBPKTargets", menu.arManager, "LBPKUnlock", "LBPKUnlockFR") } },
		};
	}

	/// <summary>The scene between the menu and a game: it loads LoadingInfo.levelToLoad.</summary>
	[Scene("Loading")]
	static void BuildLoading()
	{
		SceneKit.Add<LoadingManager>("LoadingManager");
	}

	/// <summary>The achievements, one or two a game, with the pop-up that shows each newly completed one and
	/// the analytics event sent for it.</summary>
	public static AchievementManager Achievements(GameObject ui)
	{
		// There are five achievements: two for INF and one each for UNC, GR and LBPK.
		AchievementManager manager = SceneKit.Add<AchievementManager>("AchievementManager");
		manager.achievements = new[]
		{
			Achievement("INF_FirstRun", AchievementCategory.INF),
			Achievement("INF_Score", AchievementCategory.INF),
			Achievement("UNC_FirstRun", AchievementCategory.UNC),
			Achievement("GR_FirstRun", AchievementCategory.GR),
			Achievement("LBPK_FirstRun", AchievementCategory.LBPK),
		};
		manager.flurryEvent = SceneKit.Add<FlurryEventParams>("AchievementFlurryEvent", manager.gameObject);
		manager.flurryEvent.eventName = "Achievement Completed";
		AchievementPopUp popUp = SceneKit.PopUp(ui);
		TweenAlpha fade = SceneKit.Add<UISprite>("AchievementPopUpWindow", popUp.gameObject).gameObject.AddComponent<TweenAlpha>();
		fade.from = 0f;
		fade.to = 1f;
		fade.duration = 0.5f;
		// The pop-up object must already carry an AudioSource. GetComponent returns null
		// otherwise, and the next line would throw.
		AudioSource audio = popUp.GetComponent<AudioSource>();
		// With playOnAwake off, the jingle does not play when the pop-up object becomes active.
		audio.playOnAwake = false;
		audio.clip = SceneKit.Sound("AchievementJingle", 1f);
		manager.achievementPopUp = popUp;
		return manager;
	}

	/// <summary>The achievements menu: two pages that a swipe or a page dot turns, the first listing the games
	/// on the device, the second the downloadable one (offline, only the first). Each list builds its rows from
	/// a row that has a debug button. Returns the root of the lists.</summary>
	static Transform AchievementsMenu(GameObject panel)
	{
		GameObject prefabs = SceneKit.Obj("Prefabs");
		// The templates live under an inactive object, so they never show in the scene. The
		// achievement lists use them only as the row and dot to build from.
		prefabs.SetActive(false);
		MainMenuAchievementInfo row = SceneKit.Add<MainMenuAchievementInfo>("AchievementRow", prefabs);
		row.titleLabel = SceneKit.Add<UILabel>("RowTitle", row.gameObject);
		row.achievementLabel = SceneKit.Add<UILabel>("RowMessage", row.gameObject);
		row.widgetsRoot = row.transform;
		// The debug button is put on the template row itself and given that row's info, so it goes
		// with every row built from it.
		row.gameObject.AddComponent<AchievementDebugButton>().info = row;
		PageIndicator dot = SceneKit.Add<PageIndicator>("PageIndicator", prefabs);
		dot.checkedWidget = SceneKit.Add<UISprite>("PageIndicatorChecked", dot.gameObject);
		// The checked sprite starts fully transparent.
		dot.checkedWidget.alpha = 0f;

		GameObject pages = SceneKit.Obj("AchievementPages", panel);
		AchievementsMenuSwipeHandler swipe = SceneKit.Add<AchievementsMenuSwipeHandler>("AchievementsSwipe", panel);
		swipe.gameObject.AddComponent<BoxCollider>();
		swipe.menuRoot = pages.transform;
		swipe.pageIndicatorPrefab = dot;
		swipe.pageIndicatorRoot = SceneKit.Obj("PageIndicators", panel).transform;
		AchievementMenuForwardEvents forward = swipe.gameObject.AddComponent<AchievementMenuForwardEvents>();
		forward.swipeBehaviour = swipe;
		// Page 0 lists INF, UNC and GR; page 1 lists LBPK. Each string is parsed into
		// AchievementCategory, so it must match an enum member exactly, or Enum.Parse throws.
		string[][] pageCategories = { new[] { "INF", "UNC", "GR" }, new[] { "LBPK" } };
		for (int i = 0; i < pageCategories.Length; i++)
		{
			GameObject page = SceneKit.Obj("AchievementPage" + i, pages);
			// Pages are laid out side by side along x, one pageSize apart: page 1 sits at
			// pageSize, page 2 would sit at twice that.
			page.transform.localPosition = Vector3.right * swipe.pageSize * i;
			UIDraggablePanel list = page.AddComponent<UIDraggablePanel>();
			// Only page 0's draggable list is hooked to the swipe object's drag forwarding; page
			// 1's list is created but not hooked there.
			if (i == 0) forward.dragPanelBehaviour = swipe.gameObject.AddComponent<UIDragPanelContents>();
			if (i == 0) forward.dragPanelBehaviour.draggablePanel = list;
			foreach (string category in pageCategories[i])
			{
				MainMenuAchievementManager achievements = SceneKit.Add<MainMenuAchievementManager>(category + "Achievements", page);
				achievements.achievementCategory = (AchievementCategory)System.Enum.Parse(typeof(AchievementCategory), category);
				achievements.mainMenuAchievementPrefab = row;
				// Each category gets its own grid on its own object, so the categories on one page
				// stack as separate grids.
				achievements.grid = achievements.gameObject.AddComponent<UIGrid>();
			}
		}
		return pages.transform;
	}

	/// <summary>A game button standing over its place on the island: it fades in as the island turns it
	/// towards the spot, with a line down to the island.</summary>
	static ButtonFadeController GameButton(string name, GameObject island, Transform spot, int gameID, float angle, bool prepackaged)
	{
		Transform place = SceneKit.Obj(name + "Place", island).transform;
		// The place is turned around the island's y axis from (0, 0, -5). At 90° that gives (-5,
		// 0, 0), and at 180° it gives (0, 0, 5).
		place.localPosition = Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, 0f, -5f);
		ButtonFadeController fade = SceneKit.Add<ButtonFadeController>(name, island);
		fade.transform.localPosition = place.localPosition + Vector3.up * 3f;
		fade.targetTransform = spot;
		fade.gameID = gameID;
		fade.prepackaged = prepackaged;
		// The fade curve falls linearly from 1 at 0 to 0 at 10, so it reads 0.5 at 5. The
		// spotlight curve falls from 1 to 0 by 3.
		fade.curve = AnimationCurve.Linear(0f, 1f, 10f, 0f);
		fade.spotlightCurve = AnimationCurve.Linear(0f, 1f, 3f, 0f);
		fade.widgets = new UIWidget[] { SceneKit.Add<UISprite>(name + "Icon", fade.gameObject) };
		fade.spotlightWidget = SceneKit.Add<UISprite>(name + "Spotlight", fade.gameObject);
		fade.gameDownloadedWidget = SceneKit.Add<UISprite>(name + "Downloaded", fade.gameObject);
		// Only a button that is not prepackaged gets a not-downloaded sprite; for the others that
		// field stays unset.
		if (!prepackaged) fade.gameNotDownloadedWidget = SceneKit.Add<UISprite>(name + "NotDownloaded", fade.gameObject);
		fade.buttonCollider = fade.gameObject.AddComponent<BoxCollider>();
		MainMenuGameButtonLineHandler line = SceneKit.Add<MainMenuGameButtonLineHandler>(name + "Line", fade.gameObject);
		line.positionTransform = fade.transform;
		// The line runs from the button down to its place on the island, 3 units below it.
		line.targetTransform = place;
		line.spriteTransforms = new[] { SceneKit.Add<UISprite>(name + "LineSprite", line.gameObject).transform };
		line.scaleModifier = 0.5f;
		return fade;
	}

	/// <summary>What a downloadable game's button has: while locked it starts the unlock scan, while
	/// not downloaded it offers the download (with a progress bar), once downloaded it opens the
	/// game's menu. It is hidden in offline mode.</summary>
	static void Downloadable(GameObject button, int gameID)
	{
		// Every component here is keyed to the same gameID, so all of them track one game's
		// download.
		button.AddComponent<DeactivateInOfflineMode>();
		button.AddComponent<DeactivateIfNotReleased>().gameIntID = gameID;
		LoadGame load = button.AddComponent<LoadGame>();
		load.gameID = gameID;
		load.characterSprites = new UIWidget[] { SceneKit.Add<UISprite>(button.name + "Character", button) };
		load.downloadFeedbackAnimation = SceneKit.Anim(SceneKit.Obj(button.name + "Feedback", button), SceneKit.Clip("DownloadStarted", 0.5f));
		// This subscriber is marked inverted and lists only the LoadGame behaviour. The next one
		// lists only the OpenMenu object, so the two switch opposite things for the same download
		// state.
		AssetBundleDownloadStateSubscriber notDownloaded = button.AddComponent<AssetBundleDownloadStateSubscriber>();
		notDownloaded.gameID = gameID;
		notDownloaded.inverted = true;
		notDownloaded.gameObjects = new GameObject[0];
		notDownloaded.behaviours = new Behaviour[] { load };
		AssetBundleDownloadStateSubscriber downloaded = button.AddComponent<AssetBundleDownloadStateSubscriber>();
		downloaded.gameID = gameID;
		downloaded.gameObjects = new[] { SceneKit.Obj(button.name + "OpenMenu", button) };
		downloaded.behaviours = new Behaviour[0];
		AssetBundleDownloadIndicatorSubscriber indicator = button.AddComponent<AssetBundleDownloadIndicatorSubscriber>();
		indicator.gameID = gameID;
		indicator.objectsToActivate = new[] { SceneKit.Obj(button.name + "Downloading", button) };
		AssetBundleDownloadProgressSlider progress = button.AddComponent<AssetBundleDownloadProgressSlider>();
		progress.gameID = gameID;
		// The slider is made a child of the Downloading object, so it appears and disappears with
		// that object.
		progress.slider = SceneKit.Add<UISlider>(button.name + "Progress", indicator.objectsToActivate[0]);
	}

	/// <summary>The panel that asks whether to download, with its yes and no buttons.</summary>
	static PanelTransitionContainer DownloadConfirmation(GameObject ui)
	{
		PanelTransitionContainer panel = Container("DownloadConfirmation", ui, 0.5f);
		// The yes button carries TryDownloadState.Yes and the no button No, set through the member
		// named tryDownloadState.
		Set(SceneKit.Add<DownloadConfirmationButton>("DownloadYesButton", panel.gameObject), "tryDownloadState", AssetBundleManager.TryDownloadState.Yes);
		Set(SceneKit.Add<DownloadConfirmationButton>("DownloadNoButton", panel.gameObject), "tryDownloadState", AssetBundleManager.TryDownloadState.No);
		return panel;
	}

	/// <summary>A root of image targets, one a name: each a trackable with its handler, an appear and a
	/// loop animation and particles. The root starts active, so that each handler finds its trackable.</summary>
	static GameObject ImageTargets(string rootName, ARManager manager, params string[] images)
	{
		GameObject root = SceneKit.Obj(rootName, manager.gameObject);
		foreach (string image in images)
		{
			GameObject target = SceneKit.Obj(image, root);
			// The trackable name is the image name, and that same string prefixes the model, mesh
			// and particle objects of the target.
			target.AddComponent<TrackableBehaviour>().TrackableName = image;
			CustomTrackableEventHandler handler = target.AddComponent<CustomTrackableEventHandler>();
			handler.manager = manager;
			handler.appearAnimationName = "Appear";
			handler.loopAnimationName = "Loop";
			// The clips are named "Appear" (1 s, played once) and "Loop" (2 s, WrapMode.Loop).
			// These must match the handler's animation names set just above.
			handler.targetAnimation = SceneKit.Anim(SceneKit.Obj(image + "Model", target), SceneKit.Clip("Appear", 1f), SceneKit.Clip("Loop", 2f, WrapMode.Loop));
			SceneKit.Add<MeshRenderer>(image + "Mesh", handler.targetAnimation.gameObject);
			handler.startParticleSystem = SceneKit.Add<ParticleSystem>(image + "Burst", target);
			handler.loopParticleSystem = SceneKit.Add<ParticleSystem>(image + "Sparkle", target);
		}
		return root;
	}

	/// <summary>The island menu's options button, which slides the options panel in and out, and its
	/// sound button, which turns the listener off and on.</summary>
	static void Options(GameObject islandMenu)
	{
		OptionsToggle options = SceneKit.Add<OptionsToggle>("OptionsButton", islandMenu);
		// The panel to tween is a sibling of the button under the island menu.
		options.objectToTween = SceneKit.Obj("OptionsPanel", islandMenu);
	}

	static void Sound(GameObject islandMenu, AudioListener listener)
	{
		ActivateBehavioursOnClick sound = SceneKit.Add<ActivateBehavioursOnClick>("SoundButton", islandMenu);
		// The listener starts on; clicking the button enables and disables it, which mutes and
		// unmutes everything heard through the 3D camera.
		sound.defaultState = true;
		sound.behaviours = new Behaviour[] { listener };
	}

	/// <summary>The info screens and their buttons, inside the InfoScreen panel.</summary>
	static void InfoScreens(GameObject panel)
	{
		InfoScreenManager manager = SceneKit.Add<InfoScreenManager>("InfoScreenManager", panel);
		// Screens are collected as the loop makes them and handed to the manager as one array
		// after the loop.
		List<InfoScreen> screens = new List<InfoScreen>();
		foreach (string name in new[] { "Credits", "Help" })
		{
			InfoScreen screen = SceneKit.Add<InfoScreen>(name, manager.gameObject);
			TweenAlpha page = SceneKit.Add<UISprite>(name + "Page", screen.gameObject).gameObject.AddComponent<TweenAlpha>();
			page.from = 0f;
			page.to = 1f;
			page.duration = 0.5f;
			screens.Add(screen);
			InfoScreenButton button = SceneKit.Add<InfoScreenButton>(name + "Button", panel);
			Set(button, "manager", manager);
			// A button finds its screen by the string name, which is the same name given to that
			// InfoScreen object ("Credits" or "Help").
			Set(button, "infoScreen", name);
		}
		Set(manager, "screens", screens.ToArray());
	}
}
