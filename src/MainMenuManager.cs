/*
 * Drives the main menu scene. Start holds a black screen for 1.5 seconds and plays the intro only
 * on the first load in the process, tracked by the static mainMenuInitialized. It then parks the
 * 3D camera on menuCameraRoot and, unless offlineMode is set, downloads and decodes update JSON
 * before showing the island menu. The intro is IntroRoutine plus several timed coroutines that all
 * poll the shared skipIntro flag, so one SkipIntro call ends them together. Show and Play methods
 * switch PanelManager panels, hide or show tokens and raise onIslandMenuStateChange. InitializeAR
 * must run before ShowAR, since it stores the scan type and the panel HideAR returns to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{

	// In offline mode, all downloads are skipped.
	public bool offlineMode;

	/// <summary>
	/// LoadLevelRoutine transitions this general container out alongside the game-specific one, and
	/// the level load waits for the longer of the two.
	/// </summary>
	public PanelTransitionContainer generalGameMenuTransitionContainer;
	public PanelTransitionContainer lbpkGameMenuTransitionContainer;
	public PanelTransitionContainer infamousGameMenuTransitionContainer;
	public PanelTransitionContainer unchartedGameMenuTransitionContainer;
	public PanelTransitionContainer gravityRushGameMenuTransitionContainer;
	public TweenColor initialBlack;

	public AudioClip introMusic;
	public float introMusicFadeInTime;
	public float introMusicFadeOutTime = 1f;
	public float introMusicTimeOffset = 3.7f;
	public AudioClip mainMenuMusic;
	public float mainMenuMusicFadeInTime = 1f;

	public ARManager arManager;
	public Camera[] camerasToDeactivateOnAR;
	public Transform achievementManagerRoot;
	public FlurryEventError flurryEventError;

	/// <summary>
	/// Used when the download succeeds but its text decodes to null. The generic ID below is used
	/// when the download itself reports an error, with that error text appended.
	/// </summary>
	public string assetBundleUpdateErrorLocalizationID;
	public string assetBundleGenericErrorLocalizationID = "MAIN MENU ERROR UNKNOWN";
	public string lbpkLevelName = "LBPK";
	public string infamousLevelName = "TestSceneLevelModules";
	public string unchartedLevelName = "Uncharted";
	public string gravityRushLevelName = "Gravity Rush";

	/// <summary>
	/// Fetched once per Start when offlineMode is false. GetUpdateInformation reads the decoded
	/// object back as a table from game IDs to arrays.
	/// </summary>
	public string updateInformationDownloadURL = "http://updates.example/TEMPBUNDLETEST/LBPKBundleInfo.txt";

	/// <summary>
	/// Static, so it keeps its value across scene reloads. The intro plays from Start only while it
	/// is false, and PlayIntro and IntroRoutine use it to tell a replay from the first run.
	/// </summary>
	public static bool mainMenuInitialized;

	public IslandController islandController;
	public Camera threeDCamera;
	public Transform menuCameraRoot;
	public Transform islandIntroCameraRoot;
	public Animation[] islandIntroAnimationNodes;
	public string islandIntroAnimationName = "Intro";
	/// <summary>
	/// introFOV applies while the camera rides islandIntroCameraRoot, and IntroRoutine lerps from
	/// it to menuFOV when the cinematic ends.
	/// </summary>
	public float introFOV = 40f;
	public float menuFOV = 54f;
	public ParticleSystem zapParticle;
	public float particleDelay;
	public float particleDuration;
	public ParticleSystem cloudParticle;
	public float cloudParticleRemoveDelay = 8f;
	public UITweener logoTween;
	public Animation introLogoAnimation;
	public float introLogoAnimationDelay;
	public Renderer sackboyFaceRenderer;
	/// <summary>
	/// Each offset is written into the face material's "_echoUV" color as (x, y, 0, 0). The happy
	/// offset is set when the intro starts, and the scared one follows sackboyScaredFaceDelay
	/// seconds later unless the intro is skipped.
	/// </summary>
	public Vector2 sackboyHappyFaceOffset;
	public Vector2 sackboyScaredFaceOffset;
	public float sackboyScaredFaceDelay = 5f;
	/// <summary>
	/// Element 0 is also used outside its timed switch: Start and the end of the intro enable its
	/// cameraToEnable and disable its cameraToDisable, so this array must not be empty.
	/// </summary>
	public IntroCameraInfo[] introCameraInfo;
	public IntroAudioInfo[] introAudioInfo;
	/// <summary>
	/// Stays null until a download decodes, and is null again if the decoded text yields null.
	/// </summary>
	Hashtable updateInformation;
	/// <summary>
	/// InitializeAR records this panel, and HideARRoutine reactivates it.
	/// </summary>
	string lastPanelBeforeAR;
	MainMenuAchievementManager[] achievementManagers;

	/// <summary>
	/// IntroRoutine and every Delayed* coroutine that checks it stop early when it is set.
	/// SkipIntro sets it and PlayIntro clears it.
	/// </summary>
	bool skipIntro;
	ARScanType currentScanType;

	/// <summary>
	/// Raised with true when the island menu is shown and with false when another panel takes over.
	/// The raise is skipped when there are no subscribers.
	/// </summary>
	static public event MainMenuStateHandler onIslandMenuStateChange;
	static public MainMenuManager instance = null;

	void Awake()
	{
		Shader.WarmupAllShaders();
		// Time.timeScale is global and survives scene loads, so it is reset to 1 here before any
		// timed coroutine runs.
		Time.timeScale = 1f;
		instance = this;
		// Passing true includes inactive children, so HideAchievementsMenu also reaches managers
		// that are currently hidden.
		achievementManagers = achievementManagerRoot.GetComponentsInChildren<MainMenuAchievementManager> (true);

	}

	IEnumerator Start()
	{
		introCameraInfo[0].cameraToEnable.gameObject.SetActive (true);
		introCameraInfo[0].cameraToDisable.gameObject.SetActive(false);
		// Disabling the tween and sampling it at 0 holds the logo at its start pose until
		// something plays it.
		logoTween.enabled = false;

		logoTween.Sample(0f, true);

		islandController.enabled = false;

		// During the 1.5 second wait the initialBlack tween starts from black with zero duration.
		// Its saved start color and duration are restored afterwards.
		float savedDuration = initialBlack.duration;
		Color savedFrom = initialBlack.from;
		initialBlack.from = Color.black;
		initialBlack.duration = 0f;
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(1.5f, this);
		initialBlack.from = savedFrom;
		initialBlack.duration = savedDuration;

		if(!mainMenuInitialized)
		{
			// Waits for the whole intro, including the final camera glide, before the menu music
			// starts.
			yield return PlayIntro();
			mainMenuInitialized = true;
		}
		else
		{
			// On a reload the cinematic is skipped: the first camera pair is set directly, the
			// logo plays forward and the intro nodes are hidden.
			introCameraInfo[0].cameraToEnable.gameObject.SetActive (true);
			introCameraInfo[0].cameraToDisable.gameObject.SetActive(false);
			logoTween.Play(true);
			foreach(Animation anim in islandIntroAnimationNodes)
			{
				anim.gameObject.SetActive(false);
			}
		}

		MusicHandler.instance.Play(mainMenuMusic, 1f, mainMenuMusicFadeInTime);

		// Parenting with zero local offsets makes the camera follow menuCameraRoot exactly.
		threeDCamera.transform.parent = menuCameraRoot;
		threeDCamera.transform.localPosition = Vector3.zero;
		threeDCamera.transform.localRotation = Quaternion.identity;
		threeDCamera.fov = menuFOV;
		
		// Island interaction is enabled only after the intro and the camera placement are
		// finished.
		islandController.enabled = true;


		if(!offlineMode)
		{
			yield return PanelManager.instance.ActivatePanel("Updater");

			yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(1f, this);
			
			WWW downloadUpdateInformation = new WWW(updateInformationDownloadURL);
			
			yield return downloadUpdateInformation;
			
			// Whether the download succeeds or fails, the island menu is shown and UpdateGames
			// runs. Only the popup text differs between the two branches.
			if(string.IsNullOrEmpty(downloadUpdateInformation.error))
			{
				updateInformation = new Hashtable();
				updateInformation = (Hashtable)MiniJSON.jsonDecode(downloadUpdateInformation.text);
				
				if(updateInformation == null)
				{
					ShowErrorPopup(Localization.instance.Get(assetBundleUpdateErrorLocalizationID));
				}
				
				ShowIslandMenu();
			}
			else
			{
				Debug.Log(downloadUpdateInformation.error);
				ShowErrorPopup(Localization.instance.Get(assetBundleGenericErrorLocalizationID) + " " + downloadUpdateInformation.error);
				ShowIslandMenu();
			}
			AssetBundleManager.instance.UpdateGames();
		}
		else
		{
			ShowIslandMenu();
		}
	}


	Coroutine PlayIntro()
	{
		// Clears any earlier skip so a replay is not cut short. On a replay, the logo plays
		// backwards and the island menu closes first.
		skipIntro = false;
		TokenManager.instance.PlayOut();
		if(mainMenuInitialized)
		{
			logoTween.Play(false);
			SetIslandMenuState(false);
		}
		// Returns the coroutine so that Start can yield on the full intro.
		return StartCoroutine(IntroRoutine());
	}

	IEnumerator IntroRoutine()
	{
		if(mainMenuInitialized)
		{
			// On a replay, the fade-out finishes before the cinematic starts.
			yield return PanelManager.instance.ActivatePanel("FadeOut");
		}
		MusicHandler.instance.Play(introMusic, 0f, introMusicFadeInTime, 1f, introMusicTimeOffset);
		PanelManager.instance.ActivatePanel("Cinematic");

		// Nodes are activated and then sampled at time 0, so they show the first frame before the
		// camera is reparented and playback starts.
		foreach(Animation anim in islandIntroAnimationNodes)
		{
			anim.gameObject.SetActive(true);
		}

		foreach(Animation anim in islandIntroAnimationNodes)
		{
			anim.gameObject.SampleAnimation(anim.GetClip(islandIntroAnimationName), 0f);
		}

		threeDCamera.fov = introFOV;
		threeDCamera.transform.parent = islandIntroCameraRoot;
		threeDCamera.transform.localPosition = Vector3.zero;
		threeDCamera.transform.localRotation = Quaternion.identity;

		foreach(Animation anim in islandIntroAnimationNodes)
		{
			anim.Play(islandIntroAnimationName);
		}

		// Each audio and camera cue runs in its own coroutine, in parallel with the others and
		// this routine.
		foreach(IntroAudioInfo iai in introAudioInfo)
		{
			StartCoroutine(DelayedIntroAudio(iai.audioID, iai.delay));
		}

		foreach(IntroCameraInfo ici in introCameraInfo)
		{
			StartCoroutine(DelayedIntroCameraInfo(ici));
		}

		StartCoroutine(DelayedZapParticle(particleDelay, particleDuration));
		StartCoroutine(DelayedRemoveClouds());
		StartCoroutine(DelayedLogoAnimation(introLogoAnimationDelay));
		StartCoroutine(DelayedSackboyFaceAnimation(sackboyScaredFaceDelay));
		
		bool hasFinishedPlaying = false;
		// Checked once per frame, the loop ends when no node is still playing the intro clip or
		// when the intro is skipped.
		while(!hasFinishedPlaying && !skipIntro)
		{
			hasFinishedPlaying = true;
			foreach(Animation anim in islandIntroAnimationNodes)
			{
				if(anim.IsPlaying(islandIntroAnimationName))
				{
					hasFinishedPlaying = false;
				}
			}
			yield return null;
		}

		float lerpValue = 0f;		

		if(skipIntro)
		{
			// On skip, every node jumps to its clip's last frame, so the camera's final world pose
			// matches an unskipped run.
			foreach(Animation anim in islandIntroAnimationNodes)
			{
				anim.gameObject.SampleAnimation(anim.GetClip(islandIntroAnimationName), anim.GetClip(islandIntroAnimationName).length);
			}
		}
		
		// Unparenting keeps the world pose, which is captured in pos and rot as the start of the
		// glide.
		threeDCamera.transform.parent = null;

		Vector3 pos = threeDCamera.transform.position;
		Quaternion rot = threeDCamera.transform.rotation;

		introCameraInfo[0].cameraToEnable.gameObject.SetActive(true);
		introCameraInfo[0].cameraToDisable.gameObject.SetActive(false);

		foreach(Animation anim in islandIntroAnimationNodes)
		{
			anim.gameObject.SetActive(false);
		}

		MusicHandler.instance.Play(null, introMusicFadeOutTime, 0f);

		// lerpValue grows by Time.deltaTime, so the glide lasts about one second (around 60 frames
		// at 60 fps). The last pose is just short of the target, which is why the camera is
		// snapped onto menuCameraRoot afterwards, here or in Start.
		while(lerpValue < 1f)
		{
			threeDCamera.transform.position = Vector3.Lerp(pos, menuCameraRoot.position, lerpValue);
			threeDCamera.transform.rotation = Quaternion.Lerp(rot, menuCameraRoot.rotation, lerpValue);
			threeDCamera.fov = Mathf.Lerp(introFOV, menuFOV, lerpValue);
			lerpValue += Time.deltaTime;
			yield return null;
		}

		// Once this flag is stored, SkipIntro takes effect on later intro plays.
		PlayerPrefs.SetInt("HasSeenIntro", 1);

		// Only replays put the camera on menuCameraRoot, show the menu and restart the music here;
		// on first load Start does all three.
		if(mainMenuInitialized)
		{
			threeDCamera.transform.parent = menuCameraRoot;
			threeDCamera.transform.localPosition = Vector3.zero;
			threeDCamera.transform.localRotation = Quaternion.identity;
			threeDCamera.fov = menuFOV;
			ShowIslandMenu();
			MusicHandler.instance.Play(mainMenuMusic, 1f, mainMenuMusicFadeInTime);
		}

		logoTween.Play(true);
	}

	IEnumerator DelayedIntroCameraInfo(IntroCameraInfo info)
	{
		// frameCount is converted at 30 frames per second, so 90 frames fires 3 seconds into the
		// clip. The first node's clip time is the shared clock, so that node must play the intro
		// clip.
		float delay = (float)info.frameCount / 30f;
		while(islandIntroAnimationNodes[0][islandIntroAnimationName].time < delay && !skipIntro)
		{
			yield return null;
		}
		if(!skipIntro)
		{
			info.cameraToEnable.gameObject.SetActive(true);
			info.cameraToDisable.gameObject.SetActive(false);
		}
	}

	IEnumerator DelayedIntroAudio(string audioName, float delay)
	{
		// Time.deltaTime follows Time.timeScale. A cue that is skipped never fires.
		float waitedTime = 0f;
		while(waitedTime < delay && !skipIntro)
		{
			waitedTime += Time.deltaTime;
			yield return null;
		}
		if(!skipIntro)
		{
			AudioManager.instance.Play(audioName);
		}
	}

	IEnumerator DelayedSackboyFaceAnimation(float delay)
	{
		// The happy face is set before the wait, so even a skipped intro leaves it in place.
		sackboyFaceRenderer.material.SetColor("_echoUV", new Color(sackboyHappyFaceOffset.x, sackboyHappyFaceOffset.y, 0f, 0f));
		float waitedTime = 0f;
		while(waitedTime < delay && !skipIntro)
		{
			waitedTime += Time.deltaTime;
			yield return null;
		}
		if(!skipIntro)
		{
			sackboyFaceRenderer.material.SetColor("_echoUV", new Color(sackboyScaredFaceOffset.x, sackboyScaredFaceOffset.y, 0f, 0f));
		}
	}

	IEnumerator DelayedLogoAnimation(float delay)
	{
		float waitedTime = 0f;
		while(waitedTime < delay && !skipIntro)
		{
			waitedTime += Time.deltaTime;
			yield return null;
		}
		if(!skipIntro)
		{
			introLogoAnimation.Play();
		}
		// The second wait lasts one clip length. On skip, the logo is sampled at its final frame
		// whether or not Play was reached.
		float elapsedTime = 0f;
		while(elapsedTime < introLogoAnimation.clip.length && !skipIntro)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		if(skipIntro)
		{
			introLogoAnimation.gameObject.SampleAnimation(introLogoAnimation.clip, introLogoAnimation.clip.length);
		}
	}

	/// <summary>
	/// WaitForSeconds ignores skipIntro, so the zap and cloud timers run to completion even when
	/// the intro is skipped.
	/// </summary>
	IEnumerator DelayedZapParticle(float delay, float length)
	{
		zapParticle.enableEmission = false;
		yield return new WaitForSeconds(delay);
		zapParticle.enableEmission = true;
		yield return new WaitForSeconds(length);
		zapParticle.enableEmission = false;
	}

	IEnumerator DelayedRemoveClouds()
	{
		yield return new WaitForSeconds(cloudParticleRemoveDelay);
		cloudParticle.enableEmission = false;
	}

	void SkipIntro()
	{
		// Only works after the intro has been seen once, so a first viewing cannot be skipped.
		if(PlayerPrefs.GetInt("HasSeenIntro", 0) == 1)
		{
			skipIntro = true;
		}
	}

	void ShowInfoScreen()
	{
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("InfoScreen");
	}

	void SetIslandMenuState(bool state)
	{
		if(onIslandMenuStateChange != null)
		{
			onIslandMenuStateChange.Invoke(state);
		}
	}

	public void ShowLBPKMenu()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("LBPKGameMenu");
	}

	public void ShowLBPKComingSoon()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("LBPKComingSoon");
	}

	public void PlayLBPK()
	{
		// Each Play method records the target scene and the current scene in LoadingInfo before
		// the transition out. LoadLevelRoutine then loads the "Loading" scene.
		LoadingInfo.levelToLoad = lbpkLevelName;
		LoadingInfo.lastLevel = Application.loadedLevelName;
		StartCoroutine(LoadLevelRoutine(lbpkGameMenuTransitionContainer));
	}

	public void ShowInfamousMenu()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("INFGameMenu");
	}

	public void ShowInfamousComingSoon()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("INFComingSoon");
	}

	public void PlayInfamous()
	{
		LoadingInfo.levelToLoad = infamousLevelName;
		LoadingInfo.lastLevel = Application.loadedLevelName;
		StartCoroutine(LoadLevelRoutine(infamousGameMenuTransitionContainer));
	}

	public void ShowUnchartedMenu()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("UNCGameMenu");
	}

	public void PlayUncharted()
	{
		LoadingInfo.levelToLoad = unchartedLevelName;
		LoadingInfo.lastLevel = Application.loadedLevelName;
		StartCoroutine(LoadLevelRoutine(unchartedGameMenuTransitionContainer));
	}

	public void ShowGravityRushMenu()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("GRGameMenu");
	}

	public void ShowGravityRushComingSoon()
	{
		TokenManager.instance.PlayOut();
		SetIslandMenuState(false);
		PanelManager.instance.ActivatePanel("GRComingSoon");
	}

	public void PlayGravityRush()
	{
		LoadingInfo.levelToLoad = gravityRushLevelName;
		LoadingInfo.lastLevel = Application.loadedLevelName;
		StartCoroutine(LoadLevelRoutine(gravityRushGameMenuTransitionContainer));
	}

	public void ShowAchievementsMenu()
	{
		SetIslandMenuState(false);
		TokenManager.instance.PlayOut();
		PanelManager.instance.ActivatePanel("AchievementsMenu");
	}

	public void ShowUpdatesScreen()
	{
		SetIslandMenuState(false);
		TokenManager.instance.PlayOut();
		PanelManager.instance.ActivatePanel("UpdateInformation");
	}

	public void HideAchievementsMenu()
	{
		// Hides widgets on every manager found in Awake, including inactive ones, before returning
		// to the main menu.
		foreach(MainMenuAchievementManager manager in achievementManagers)
		{
			manager.HideWidgets ();
		}
		SetIslandMenuState(true);
		TokenManager.instance.PlayIn();
		PanelManager.instance.ActivatePanel("MainMenu");
	}

	public void ShowIslandMenu()
	{
		SetIslandMenuState(true);
		PanelManager.instance.ActivatePanel("MainMenu");
		TokenManager.instance.PlayIn();
	}
		
	public void ShowErrorPopup(string error)
	{
		// The error is reported through flurryEventError and also shown to the player.
		flurryEventError.SetErrorMessage(error);
		flurryEventError.DoFlurryEvent();
		GUIPopUp.instance.ShowPopUp("ERROR", error, true, string.Empty);
	}
	
	public void InitializeAR(string[] imageIDs, ARScanType scanType)
	{
		TokenManager.instance.PlayOut();
		// The current panel is captured before any panel switch so that HideARRoutine can return
		// to it. Scan types other than the two listed set the target and type but change no panel.
		lastPanelBeforeAR = PanelManager.instance.currentPanel;
		arManager.SetTargetImage(imageIDs);
		arManager.SetCurrentScanType(scanType);
		switch(scanType)
		{
		case ARScanType.Tokens:
			PanelManager.instance.ActivatePanel("ARIntro");
			break;
		case ARScanType.LBPKUnlock:
			PanelManager.instance.ActivatePanel("ARIntroLBPK");
			break;
		default:
			break;
		}
		currentScanType = scanType;
	}

	public void ShowAR()
	{
		// A token scan while TokenManager is waiting shows a popup instead of entering AR.
		if(currentScanType == ARScanType.Tokens && TokenManager.instance.waiting)
		{
			GUIPopUp.instance.ShowPopUp(Localization.instance.Get("MAIN MENU AR MENU CONTINUE BUTTON"), Localization.instance.Get("MAIN MENU AR MENU ONCE A DAY"), true, Localization.instance.Get("MAIN MENU ACHIEVEMENTS BACK BUTTON"));
		}
		else
		{
			StartCoroutine(ShowARRoutine());
		}

	}

	IEnumerator ShowARRoutine()
	{
		logoTween.Play(false);
		// The fade completes before AR activates and the listed cameras are disabled.
		// HideARRoutine undoes these steps behind its own fade.
		yield return PanelManager.instance.ActivatePanel("FadeOut");
		arManager.ActivateAR();
		foreach(Camera camera in camerasToDeactivateOnAR)
		{
			camera.enabled = false;
		}
		yield return PanelManager.instance.ActivatePanel("AR");
	}

	public void HideAR()
	{
		StartCoroutine(HideARRoutine());
	}

	IEnumerator HideARRoutine()
	{
		yield return PanelManager.instance.ActivatePanel("FadeOut");
		logoTween.Play(true);
		arManager.DeactivateAR();
		foreach(Camera camera in camerasToDeactivateOnAR)
		{
			camera.enabled = true;
		}
		TokenManager.instance.PlayIn();
		yield return PanelManager.instance.ActivatePanel(lastPanelBeforeAR);
	}

	void QuitGame()
	{
		Application.Quit();
	}

	IEnumerator LoadLevelRoutine(PanelTransitionContainer transition)
	{
		TokenManager.instance.PlayOut();
		float generalLength = generalGameMenuTransitionContainer.TransitionOut();
		float gameSpecificLength = transition.TransitionOut();
		// Waits for the longer transition: lengths of 0.8 and 1.2 give 1.2 seconds.
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(gameSpecificLength > generalLength ? gameSpecificLength : generalLength, this);
		Application.LoadLevel("Loading");
	}

	public ArrayList GetUpdateInformation(string gameID)
	{
		// Returns null when nothing was decoded, when the ID is absent, or when its value is null.
		if(updateInformation != null)
		{
			if(updateInformation.ContainsKey(gameID))
			{
				if(updateInformation[gameID] != null)
				{
					return (ArrayList)updateInformation[gameID];
				}
			}
		}
		return null;
	}

	[Serializable]
	public class IntroCameraInfo
	{
		/// <summary>
		/// Compared with the intro clip time at 30 frames per second.
		/// </summary>
		public int frameCount;
		public Camera cameraToEnable;
		public Camera cameraToDisable;
	}

	[Serializable]
	public class IntroAudioInfo
	{
		public float delay;
		public string audioID;
	}

	public delegate void MainMenuStateHandler(bool state);
}
