using System.Collections.Generic;
using UnityEngine;

/// <summary>The MainMenu scene, where the app starts: the island, its intro, the menu panels and the
/// services that the menu's scripts reach through their static instances.</summary>
static class MainMenuScene
{
	[Scene("MainMenu")]
	static void Build()
	{
		// Services.
		SceneKit.Add<TokenManager>("TokenManager");
		SceneKit.Add<MusicHandler>("MusicHandler");
		SceneKit.Add<AudioManager>("AudioManager");
		AssetBundleManager bundles = SceneKit.Add<AssetBundleManager>("AssetBundleManager");
		bundles.games = new[] { new AssetBundleGame { gameID = "LBPK", unlockable = true } };
		bundles.pointsToUnlockGame = 100000f;
		bundles.assetBundleDownloadErrorLocalizationID = "MAIN MENU ERROR DOWNLOAD";

		// The NGUI root: panels, the fade from black, the logo and the pop-up.
		GameObject ui = SceneKit.Obj("UI Root");
		PanelManager panels = SceneKit.Add<PanelManager>("PanelManager", ui);
		panels.panels = new[]
		{
			Panel("Cinematic", Container("CinematicBars", ui, 0.5f)),
			Panel("MainMenu", Container("IslandMenu", ui, 0.5f)),
			Panel("FadeOut", Container("FadeToBlack", ui, 0.5f)),
			Panel("Updater", Container("UpdaterMessage", ui, 0.5f)),
		};
		GUIPopUp popUp = SceneKit.Add<GUIPopUp>("GUIPopUp", ui);
		popUp.popUpContainer = Container("PopUpWindow", popUp.gameObject, 0.3f);
		popUp.titleLabel = SceneKit.Add<UILabel>("PopUpTitle", popUp.popUpContainer.gameObject);
		popUp.messageLabel = SceneKit.Add<UILabel>("PopUpMessage", popUp.popUpContainer.gameObject);
		popUp.closeButton = SceneKit.Obj("PopUpCloseButton", popUp.popUpContainer.gameObject);
		popUp.closeButtonLabel = SceneKit.Add<UILabel>("PopUpCloseButtonLabel", popUp.closeButton);
		popUp.closeButtonLabel.text = "OK";

		// The menu itself.
		MainMenuManager menu = SceneKit.Add<MainMenuManager>("MainMenuManager");
		menu.achievementManagerRoot = SceneKit.Obj("Achievements", ui).transform;
		menu.flurryEventError = SceneKit.Add<FlurryEventError>("FlurryEventError", menu.gameObject);
		menu.assetBundleUpdateErrorLocalizationID = "MAIN MENU ERROR UPDATE";
		menu.introMusic = SceneKit.Sound("IntroMusic", 20f);
		menu.mainMenuMusic = SceneKit.Sound("MainMenuMusic", 60f);

		UISprite black = SceneKit.Add<UISprite>("InitialBlack", ui);
		black.color = Color.black;
		menu.initialBlack = black.gameObject.AddComponent<TweenColor>();
		menu.initialBlack.from = Color.black;
		menu.initialBlack.to = new Color(0f, 0f, 0f, 0f);
		menu.initialBlack.duration = 1f;
		menu.initialBlack.delay = 1.5f;
		TweenAlpha logo = SceneKit.Add<UISprite>("Logo", ui).gameObject.AddComponent<TweenAlpha>();
		logo.from = 0f;
		logo.to = 1f;
		logo.duration = 0.5f;
		menu.logoTween = logo;

		// The island, its intro and the cameras.
		GameObject island = SceneKit.Obj("Island");
		menu.islandController = SceneKit.Add<IslandController>("IslandInput", island);
		menu.islandController.targetTransform = island.transform;
		menu.threeDCamera = SceneKit.Add<Camera>("3DCamera");
		Camera closeUp = SceneKit.Add<Camera>("IntroCloseUpCamera");
		menu.menuCameraRoot = SceneKit.Obj("MenuCameraRoot").transform;
		menu.menuCameraRoot.position = new Vector3(0f, 6f, -14f);
		menu.menuCameraRoot.rotation = Quaternion.Euler(20f, 0f, 0f);
		GameObject introCameraRoot = SceneKit.Obj("IntroCameraRoot");
		menu.islandIntroCameraRoot = introCameraRoot.transform;
		GameObject sackboy = SceneKit.Obj("Sackboy", island);
		menu.islandIntroAnimationNodes = new[]
		{
			SceneKit.Anim(introCameraRoot, SceneKit.Clip("Intro", 10f)),
			SceneKit.Anim(sackboy, SceneKit.Clip("Intro", 9f)),
		};
		menu.introCameraInfo = new[]
		{
			new MainMenuManager.IntroCameraInfo { frameCount = 0, cameraToEnable = menu.threeDCamera, cameraToDisable = closeUp },
			new MainMenuManager.IntroCameraInfo { frameCount = 120, cameraToEnable = closeUp, cameraToDisable = menu.threeDCamera },
			new MainMenuManager.IntroCameraInfo { frameCount = 210, cameraToEnable = menu.threeDCamera, cameraToDisable = closeUp },
		};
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
		menu.introLogoAnimationDelay = 7f;
		menu.sackboyFaceRenderer = SceneKit.Add<MeshRenderer>("SackboyFace", sackboy);
		menu.sackboyScaredFaceOffset = new Vector2(0.5f, 0f);
	}

	static PanelManager.PanelInfo Panel(string name, params PanelTransitionContainer[] containers)
	{
		return new PanelManager.PanelInfo { name = name, containers = containers };
	}

	/// <summary>A panel part: a widget that fades in over length seconds.</summary>
	static PanelTransitionContainer Container(string name, GameObject parent, float length)
	{
		PanelTransitionContainer container = SceneKit.Add<PanelTransitionContainer>(name, parent);
		TweenAlpha fade = SceneKit.Add<UISprite>(name + "Widget", container.gameObject).gameObject.AddComponent<TweenAlpha>();
		fade.from = 0f;
		fade.to = 1f;
		fade.duration = length;
		return container;
	}
}
