/*
 * Runs the session flow of the game and its two minigames. Start fades in, starts the intro music
 * and shows the menu. StartMainGame plays the intro escape and starts subGames[0], and a full
 * special meter switches to subGames[1] or subGames[2], which hand back through
 * ReturnFromMinigame. Kill either respawns once using the extra life or ends the game, and restart
 * or quit abort whatever currentGame names. Most steps are coroutines that wait on PanelManager
 * panel fades, the static events let other components follow each phase, and the single audio
 * listener is moved to a mount for each phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UNCGameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awoken manager, and other code reaches the manager through
	/// it.
	/// </summary>
	public static UNCGameManager instance;

	public delegate void GameStateHandler();
	/// <summary>
	/// Every raise in this class checks for null first, so an event may have no subscribers;
	/// onMinigameFinished fires both after a minigame returns and after a respawn.
	/// </summary>
	public static event GameStateHandler onMinigameStarting;
	public static event GameStateHandler onMinigameFinished;

	public static event GameStateHandler onPause;
	public static event GameStateHandler onUnpause;
	public static event GameStateHandler onGameOver;
	public static event GameStateHandler onKill;
	public static event GameStateHandler onRespawn;

	public static event GameStateHandler onPrepareSpecial;
	public static event GameStateHandler onFinnishedPrepareSpecial;
	public static event GameStateHandler onFadingToMinigame;
	public static event GameStateHandler onDoneFadingToMinigame;

	public bool isPaused { get; private set; }

	/// <summary>
	/// Index into subGames of the running game: -1 for none, 0 for the main game, 1 or 2 for a
	/// minigame. QuitAllGamesRoutine and ResetButton depend on this encoding.
	/// </summary>
	private int currentGame = -1;
	/// <summary>
	/// Stays false until the first StartMainGame and chooses between the first-run escape path and
	/// the later-run paths.
	/// </summary>
	private bool startedBefore = false;

	[SerializeField]
	private Animation bubble;

	[SerializeField]
	private string bubbleIdleName;

	[SerializeField]
	private string bubbleContractName;

	[SerializeField]
	private float bubbleIdleTime;

	[SerializeField]
	private AudioListener microphone;

	[SerializeField]
	private Transform microphoneSetIntro;

	[SerializeField]
	private Transform microphoneSetGame;

	[SerializeField]
	private Transform microphoneSetCZ1;

	[SerializeField]
	private Transform microphoneSetCZ2;

	[SerializeField]
	private Camera seesAllCamera;

	[SerializeField]
	private Transform drakeRoot;

	[SerializeField]
	private Animation clankAnimation;

	[SerializeField]
	private string appearName;

	[SerializeField]
	private float waitToTime;

	[SerializeField]
	private float moveUpHeight;

	[SerializeField]
	private float moveUpTime;

	[SerializeField]
	private AnimationCurve moveUpCurve;


	[SerializeField]
	private GameObject introModule;

	[SerializeField]
	private Animation introScene;

	[SerializeField]
	private string introAnimName;

	[SerializeField]
	private string introLoopName;

	[SerializeField]
	private string introEscapeName;

	[SerializeField]
	private float introFadeOutOffset = 1f;

	[SerializeField]
	private float escapeSoundDelay = 1.5f;

	/// <summary>
	/// Last music clip requested, so RestartRoutine restarts the main music only when the minigame
	/// track replaced it.
	/// </summary>
	private AudioClip currentlyPlaying;

	[SerializeField]
	private AudioClip music;

	[SerializeField]
	private AudioClip czMusic;

	/// <summary>
	/// Needs at least three entries: 0 is the main game, and 1 and 2 are the minigames chosen by
	/// SetMinigameRoutine.
	/// </summary>
	[SerializeField]
	private GameBase[] subGames;

	[SerializeField]
	private TweenColor initialBlack;

	[SerializeField]
	private UISprite characterSprite;

	/// <summary>
	/// Indexed by minigame number minus one, so game 1 uses entry 0 here and in
	/// characterSpriteAtlases.
	/// </summary>
	[SerializeField]
	private string[] characterSpriteIDs;

	[SerializeField]
	private UIAtlas[] characterSpriteAtlases;

	[SerializeField]
	private FlurryEventBase respawnFlurryEvent;

	[SerializeField]
	private PanelTransitionContainer extraLifePowerPanel;

	[SerializeField]
	private float extraLifePowerPanelDuration;

	[SerializeField]
	private bool showIntroAfterDying;

	[SerializeField]
	private float hideMissionOnStartDelay = 2f;

	/// <summary>
	/// PlayerPrefs key whose int value 1 makes the start and restart paths show missions; a missing
	/// key reads as 0.
	/// </summary>
	[SerializeField]
	private string tutorialAchievevementRequirement = "UNC HELP ZORBS";

	/// <summary>
	/// PlayerPrefs key: value 1 turns special-power particle suppression off, and any other value,
	/// including an absent key, turns it on.
	/// </summary>
	[SerializeField]
	private string particleSuppressionAchievementRequirement = "GenTutorialCokeFull";

	[SerializeField]
	private BaseSFX escapeSound;

	[SerializeField]
	private UITweener loadingTweener;

	/// <summary>
	/// Panel that was active when PauseGame or ShowHelpScreen froze time; ResumeGame switches back
	/// to it.
	/// </summary>
	private string currentPanelAtPause;

	/// <summary>
	/// Flips on each use of the special power, and Start seeds it randomly, so the first minigame
	/// is 1 or 2 at random.
	/// </summary>
	private bool czMinigamePicker;
	/// <summary>
	/// Set by GameOver and cleared by RestartGame, and it blocks PlayRandomMinigame after death.
	/// </summary>
	private bool gameOver;

	void Awake()
	{
		instance = this;
	}

	#region Input
	void OnEnable()
	{
		// Button 2 triggers the special power, and OnDisable removes the handler so a disabled
		// manager does not react.
		InputManager.onButton2Click += PlayRandomMinigame;
	}

	void OnDisable()
	{
		InputManager.onButton2Click -= PlayRandomMinigame;
	}
	#endregion

	IEnumerator Start()
	{
		czMinigamePicker = UnityEngine.Random.value > 0.5f ? true : false;

		PanelManager.instance.ActivatePanelImmediately("UNCFadeOut");

		InputManager.instance.SetReference(Vector3.forward);

		// The fade tween's duration and start colour are saved and forced to black over zero
		// seconds for the opening frames, then restored before the menu shows.
		float fDelay = initialBlack.duration;
		Color fStartColor = initialBlack.from;

		initialBlack.from = Color.black;
		initialBlack.duration = 0f;

		yield return null;
		// The camera stays on for two frame waits plus half a second of frame-rate independent
		// time, then is switched off.
		seesAllCamera.enabled = true;
		yield return null;

		// All three sub games start inactive, and each is brought up later through StartGame.
		subGames[0].gameObject.SetActive(false);
		subGames[1].gameObject.SetActive(false);
		subGames[2].gameObject.SetActive(false);

		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(0.5f, this);
		seesAllCamera.enabled = false;

		// Start intro music.
		SetMic(microphoneSetIntro);
		currentlyPlaying = music;
		MusicHandler.instance.Play(music, 0.5f, 0.5f);

		initialBlack.from = fStartColor;
		initialBlack.duration = fDelay;

		yield return new WaitForSeconds(0.15f);
		DoGameMenu();
	}

	/// <summary>
	/// Returns the coroutine so callers such as RestartRoutine can yield until the main game is
	/// running.
	/// </summary>
	public Coroutine StartMainGame()
	{
		return StartCoroutine(StartMainGameRoutine());
	}

	/// <summary>
	/// Parents the single AudioListener to the given mount and zeroes its local pose. With null it
	/// is unparented, so the zero pose puts it at the world origin.
	/// </summary>
	public void SetMic(Transform micSet)
	{
		microphone.transform.parent = micSet;
		microphone.transform.localPosition = Vector3.zero;
		microphone.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Has three paths. The first run escapes from the menu intro loop that is already playing, and
	/// later runs either replay the whole intro and then escape (showIntroAfterDying) or skip the
	/// intro. All of them fade out, spend tokens and start subGames[0].
	/// </summary>
	private IEnumerator StartMainGameRoutine()
	{
		TokenManager.instance.PlayOut();

		if (startedBefore)
		{
			SetMic(microphoneSetIntro);

			if (showIntroAfterDying)
			{
				introModule.SetActive(true);

				introScene.Play(introAnimName);
				introScene.CrossFadeQueued(introLoopName);

				yield return PanelManager.instance.ActivatePanel(string.Empty);

				introScene.CrossFade(introEscapeName);
				// Waits for the escape clip's length minus the offset, so the fade starts before
				// the clip ends; a 3 s clip with the default offset of 1 waits 2 s.
				yield return new WaitForSeconds(introScene.GetClip(introEscapeName).length - introFadeOutOffset);

				if (PlayerPrefs.GetInt(tutorialAchievevementRequirement, 0) == 1)
				{
					MissionController.instance.ShowMissions();
				}
				
				if (PlayerPrefs.GetInt(particleSuppressionAchievementRequirement, 0) == 1)
				{
					PlayParticleEffectOnSpecial.SetSuppressionState(false);
				}
				else
				{
					PlayParticleEffectOnSpecial.SetSuppressionState(true);
				}

				yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
			}
			else
			{
				if (PlayerPrefs.GetInt(tutorialAchievevementRequirement, 0) == 1)
				{
					MissionController.instance.ShowMissions();
				}

				if (PlayerPrefs.GetInt(particleSuppressionAchievementRequirement, 0) == 1)
				{
					PlayParticleEffectOnSpecial.SetSuppressionState(false);
				}
				else
				{
					PlayParticleEffectOnSpecial.SetSuppressionState(true);
				}
			}

		}
		else
		{
			// Setup delayed sfx
			StartCoroutine(DelayedSound(escapeSoundDelay, escapeSound));


			// Set before the first yield, so a restart during this run takes a later-run path.
			startedBefore = true;

			yield return PanelManager.instance.ActivatePanel(string.Empty);
			
			introScene.CrossFade(introEscapeName);
			yield return new WaitForSeconds(introScene.GetClip(introEscapeName).length - introFadeOutOffset);

			if (PlayerPrefs.GetInt(tutorialAchievevementRequirement, 0) == 1)
			{
				MissionController.instance.ShowMissions();
			}
			
			if (PlayerPrefs.GetInt(particleSuppressionAchievementRequirement, 0) == 1)
			{
				PlayParticleEffectOnSpecial.SetSuppressionState(false);
			}
			else
			{
				PlayParticleEffectOnSpecial.SetSuppressionState(true);
			}

			// Turns the loading display on, and the toggle after subGames[0] starts turns it off;
			// on restarts RestartRoutine makes the first toggle instead.
			loadingTweener.Toggle();
			
			yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
		}
		TokenManager.instance.UseTokens();

		introModule.SetActive(false);

		SetMic(null);

		// wait for POOL manager
		while (!UNCPoolManager.instance.initialized)
		{
			yield return null;
		}

		// Starts only after the loop above has polled, once per frame, until the pool manager
		// reports initialized.
		yield return subGames[0].StartGame(this, -1);

		loadingTweener.Toggle();

		SetMic(microphoneSetGame);
		currentGame = 0;

		// Missions shown on the way in stay visible for this many seconds into play.
		yield return new WaitForSeconds(hideMissionOnStartDelay);
		MissionController.instance.HideMissions();
	}

	private IEnumerator DelayedSound(float delay, BaseSFX escapeSound)
	{
		yield return new WaitForSeconds(delay);
		
		escapeSound.Play();
	}

	/// <summary>
	/// Clears the tutorials, then StopAllCoroutines cancels any start, respawn, minigame or bubble
	/// routine of this manager before the restart routine begins.
	/// </summary>
	private void RestartGame()
	{
		TutorialPanelManager.instance.ClearTutorialQueue();
		TutorialPanelManager.instance.SetActiveState(false);

		gameOver = false;
		// A restart from the pause screen would otherwise run the new game frozen at 0.
		Time.timeScale = 1f;
		StopAllCoroutines();
		StartCoroutine(RestartRoutine());
	}

	/// <summary>
	/// Raises onUnpause so listeners leave the paused state, fades out, brings back the main music
	/// if the minigame track was playing, aborts the running games and starts the main game afresh.
	/// </summary>
	private IEnumerator RestartRoutine()
	{
		if (onUnpause != null)
			onUnpause();

		TokenManager.instance.PlayOut();
		
		if (PlayerPrefs.GetInt(tutorialAchievevementRequirement, 0) == 1)
		{
			MissionController.instance.ShowMissions();
		}

		loadingTweener.Toggle();

		yield return PanelManager.instance.ActivatePanel("UNCFadeOut");

		if (currentlyPlaying != music)
		{
			currentlyPlaying = music;
			MusicHandler.instance.Play(music, 0.5f, 0.5f);
		}

		yield return QuitAllGames();
		yield return StartMainGame();
		
		TutorialPanelManager.instance.SetActiveState(true);
	}

	/// <summary>
	/// Plays the intro and then loops it behind the menu; StartMainGameRoutine later cross-fades
	/// from this loop to the escape.
	/// </summary>
	private void DoGameMenu()
	{
		introScene.Play(introAnimName);
		introScene.PlayQueued(introLoopName);

		PanelManager.instance.ActivatePanel("UNCMenu");

		TokenManager.instance.PlayIn();
	}

	private void QuitToMainMenu()
	{
		MissionController.instance.HideMissions();
		
		StopAllCoroutines();

		// Resets the scale that PauseGame and ShowHelpScreen set to 0, so the quit sequence runs
		// in normal time.
		Time.timeScale = 1f;

		UNCGamePlayerAnimation.instance.PauseAll();

		StartCoroutine(QuitToMainMenuRoutine());
	}

	private IEnumerator QuitToMainMenuRoutine()
	{
		TokenManager.instance.PlayOut();
		
		yield return PanelManager.instance.ActivatePanel("UNCFadeOut");

		yield return QuitAllGames();

		yield return null;

		LoadingInfo.levelToLoad = "MainMenu";
		Application.LoadLevel("Loading");
	}

	/// <summary>
	/// Chooses between one respawn and game over. A respawn needs the extra life unlocked and not
	/// yet used, and mercAudio only adds the catch sound in either case.
	/// </summary>
	public void Kill(bool mercAudio)
	{
		if (onKill != null)
			onKill();

		if (TokenManager.instance.extraLifeUnlocked && ! TokenManager.instance.usedExtraLife)
		{
			if (mercAudio)
				UNCGameAudioManager.instance.mercCatch.Play();

			Respawn();
		}
		else
		{
			// Merc kill clip plays before game over.
			if (mercAudio)
				UNCGameAudioManager.instance.mercCatch.Play();
			
			GameOver();
		}		
	}

	private void Respawn()
	{
		respawnFlurryEvent.DoFlurryEvent();
		SpecialPowerManager.instance.UnBlockSpecialPower();

		// Marks the extra life as spent, so the next Kill ends the game.
		TokenManager.instance.usedExtraLife = true;
		StartCoroutine(RespawnRoutine());
	}

	/// <summary>
	/// Expects the main game to be running. It closes the player's animation states under the fade,
	/// shows the extra-life panel for its duration, restarts subGames[0] and then raises
	/// onMinigameFinished and onRespawn.
	/// </summary>
	private IEnumerator RespawnRoutine()
	{
		if (currentGame != 0)
			Debug.LogError("Respawning from !mainGame");

		extraLifePowerPanel.TransitionIn();

		yield return PanelManager.instance.ActivatePanel("UNCFadeOut");

		UNCGamePlayerAnimation.instance.CloseRun();
		UNCGamePlayerAnimation.instance.CloseBalance();
		UNCGamePlayerAnimation.instance.CloseClimb();
		UNCGamePlayerAnimation.instance.CloseDeath();

		yield return new WaitForSeconds(extraLifePowerPanelDuration);
		extraLifePowerPanel.TransitionOut();	



		yield return subGames[0].StartGame(this, -1);

		if (onMinigameFinished != null)
			onMinigameFinished();

		if (onRespawn != null)
			onRespawn();
	}
	#region *
	void HideBubble()
	{
		bubble.gameObject.SetActive(false);
	}
	
	void DoBubble()
	{
		StartCoroutine(BubbleRoutine());
	}
	
	/// <summary>
	/// Shows the bubble and plays its idle clip for bubbleIdleTime, then plays its contract clip
	/// and hides the bubble once that clip's time reaches its length.
	/// </summary>
	IEnumerator BubbleRoutine()
	{
		bubble.gameObject.SetActive(true);

		bubble.Play(bubbleIdleName);
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(bubbleIdleTime, this);

		bubble.Play(bubbleContractName);

		// Wait someone else can call Play on Bubble.
		while (bubble[bubbleContractName].time < bubble[bubbleContractName].length)
			yield return null;

		bubble.gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Raises onGameOver before the score is tallied.
	/// </summary>
	private void GameOver()
	{
		gameOver = true;

		if (onGameOver != null)
			onGameOver();

		UNCScoreManager.instance.TallyScore();
	}

	/// <summary>
	/// Runs only when the game is not over, the meter is full and UseSpecialPower succeeds. It
	/// breaks the combo and picks the minigame by alternation: a picker of true gives game 1, and
	/// the next use gives game 2.
	/// </summary>
	private void PlayRandomMinigame()
	{
		if (gameOver)
			return;

		if (! SpecialPowerManager.instance.specialPowerFull)
			return;

		if (! SpecialPowerManager.instance.UseSpecialPower())
			return;

		UNCScoreManager.instance.BreakCombo();

		int pickedGame = czMinigamePicker ? 1 : 2;
		czMinigamePicker = ! czMinigamePicker;

		SetMinigame(pickedGame);
	}

	private void PlayMinigame1()
	{
		Debug.Log("Cheat: CZ1");
		SetMinigame(1);
	}

	private void PlayMinigame2()
	{
		Debug.Log("Cheat: CZ2");
		SetMinigame(2);
	}

	private Coroutine SetMinigame(int game)
	{
		return StartCoroutine(SetMinigameRoutine(game));
	}

	/// <summary>
	/// Starts the minigame music, sets the intro sprite and fades to the UNCCZIntro panel. It then
	/// suspends the main game, starts subGames[game] and moves the listener to that minigame's
	/// mount.
	/// </summary>
	private IEnumerator SetMinigameRoutine(int game)
	{
		TutorialPanelManager.instance.SetActiveState(false);
	
		// Must do sounds first, otherwise they get cut off by the tween color!
		SetMic(null);
		UNCGameAudioManager.instance.sfxCokeStart.Play();
	
		currentlyPlaying = czMusic;
		MusicHandler.instance.Play(czMusic, 0.5f, 0.5f, 1f, 7.5f);
			
		characterSprite.atlas = characterSpriteAtlases[game - 1];
		characterSprite.spriteName = characterSpriteIDs[game - 1];
		characterSprite.MakePixelPerfect();

		if (onFadingToMinigame != null)
			onFadingToMinigame();

		yield return PanelManager.instance.ActivatePanel("UNCCZIntro");

		if (onDoneFadingToMinigame != null)
			onDoneFadingToMinigame();

		if (onMinigameStarting != null)
			onMinigameStarting();

		yield return subGames[0].SuspendGame(this, -1);

		TutorialPanelManager.instance.SetActiveState(true);

		yield return subGames[game].StartGame(this, -1);

		SetMic(game == 1 ? microphoneSetCZ1 : microphoneSetCZ2);
		currentGame = game;
	}

	public Coroutine ReturnFromMinigame(GameBase minigame)
	{
		return StartCoroutine(ReturnFromMinigameRoutine(minigame));
	}

	/// <summary>
	/// Stops the finished minigame, restores the main music and special power, and starts
	/// subGames[0] again.
	/// </summary>
	private IEnumerator ReturnFromMinigameRoutine(GameBase minigame)
	{
		SetMic(null);

		yield return minigame.StopGame(this, -1);

		currentlyPlaying = music;
		MusicHandler.instance.Play(music, 0.5f, 0.5f);

		SpecialPowerManager.instance.UnBlockSpecialPower();

		yield return subGames[0].StartGame(this, -1);

		SetMic(microphoneSetGame);
		
		if (onMinigameFinished != null)
			onMinigameFinished();

		currentGame = 0;

		// The bubble appears only on return from subGames[1].
		if (minigame == subGames[1])
		{
			DoBubble();
		}
	}

	private Coroutine QuitAllGames()
	{
		return StartCoroutine(QuitAllGamesRoutine());
	}

	/// <summary>
	/// Aborts in reverse order of starting: for a minigame it aborts the minigame first and then
	/// the suspended main game, and with -1 it aborts nothing.
	/// </summary>
	private IEnumerator QuitAllGamesRoutine()
	{
		if (currentGame == 0)
		{
			yield return subGames[0].AbortGame(this, -1);
		}
		if (currentGame > 0)
		{
			yield return subGames[currentGame].AbortGame(this, -1);
			yield return subGames[0].AbortGame(this, -1);
		}

		currentGame = -1;
		// A player who died blocked the meter, and a run cut short never reaches its unblock.
		SpecialPowerManager.instance.UnBlockSpecialPower();
	}

	/// <summary>
	/// Freezes time and records the current panel before the pause panel opens, so ResumeGame can
	/// return to it.
	/// </summary>
	private void PauseGame()
	{
		Time.timeScale = 0f;

		currentPanelAtPause = PanelManager.instance.currentPanel;
		PanelManager.instance.ActivatePanel("UNCPause");

		if (onPause != null)
			onPause();
		
		MissionController.instance.ShowMissions();
	}

	/// <summary>
	/// Resets the player in whichever game is running and does nothing when currentGame is -1.
	/// </summary>
	private void ResetButton()
	{
		if (currentGame >= 0)
		{
			subGames[currentGame].ResetPlayer(this, -1);
		}
	}

	/// <summary>
	/// Time stays frozen until the switch back to the saved panel has finished.
	/// </summary>
	private IEnumerator ResumeGame()
	{
		MissionController.instance.HideMissions();
		
		yield return PanelManager.instance.ActivatePanel(currentPanelAtPause);
		Time.timeScale = 1f;

		if (onUnpause != null)
			onUnpause();
	}

	/// <summary>
	/// Works like PauseGame but opens the named panel and does not show the missions.
	/// </summary>
	public void ShowHelpScreen(string panelName)
	{
		Time.timeScale = 0f;

		currentPanelAtPause = PanelManager.instance.currentPanel;
		PanelManager.instance.ActivatePanel(panelName);

		if (onPause != null)
			onPause();
	}
}
