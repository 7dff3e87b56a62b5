/*
 * Runs the flow between a main driving game (subGames[0]) and two minigames (subGames[1] and [2]).
 * Start plays the attract intro and shows the menu. Starting the main game, switching to a
 * minigame and returning from one are each coroutines that fade panels, swap music and move the
 * audio listener under the active game's anchor. currentGame records what is running: -1 for
 * nothing, 0 for the main game, 1 or 2 for a minigame. QuitAllGames and KillPlayerRoutine act on
 * that value, and static events announce each minigame transition.
 */
using UnityEngine;
using System.Collections;

public class LBPKGameManager : MonoBehaviour {
	public delegate void GameStateHandler();
	public static event GameStateHandler onMinigameStarting;
	public static event GameStateHandler onMinigameFinished;

	public static event GameStateHandler onFadingToMinigame;
	public static event GameStateHandler onDoneFadingToMinigame;

	public static LBPKGameManager instance;
	public GameBase[] subGames;
	public TweenColor initialBlack;
	public AudioClip menuMusic;
	public AudioClip ingameMusic;

	public Animation cameraAnim;

	[SerializeField]UISprite characterSprite;
	[SerializeField]string[] characterSpriteIDs;
	[SerializeField]UIAtlas[] characterSpriteAtlases;

	[SerializeField]AudioClip czMusic;

	[SerializeField]Transform audioListenerTransform;
	[SerializeField]Transform[] audioListenerParents;

	[SerializeField]float musicVolume = 0.7f;

	int currentGame = -1;
	string currentPanelAtPause;

	bool isDead;

	/// <summary>
	/// Chooses the minigame for the next special-power trigger and flips after each use, so the two
	/// alternate from a random start.
	/// </summary>
	bool czMinigamePicker = false;

	public bool isPlayingMinigame {
		get;
		private set;
	}

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		LBPKTimeManager.onTimeDepleted += GameOver;

		InputManager.onButton2Click += PlayRandomMinigame;
	}

	void OnDisable() {
		LBPKTimeManager.onTimeDepleted -= GameOver;

		InputManager.onButton2Click -= PlayRandomMinigame;
	}

	IEnumerator Start() {
		czMinigamePicker = Random.value > 0.5f ? true : false;

		cameraAnim.Play("AttractMode");
		
		PanelManager.instance.ActivatePanelImmediately("LBPKFadeOut");

		InputManager.instance.SetReference(Vector3.forward);

		// The fade tween is set to start fully black with zero duration while the fade panel is
		// shown. Its own settings are put back after the half-second wait.
		float duration = initialBlack.duration;
		Color initialColor = initialBlack.from;
	
		initialBlack.from = Color.black;
		initialBlack.duration = 0;

		yield return null;
		yield return null;

		// Minigames 1 and 2 stay active for two frames before being switched off.
		subGames[1].gameObject.SetActive(false);
		subGames[2].gameObject.SetActive(false);

		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(0.5f, this);

		MusicHandler.instance.Play(menuMusic, 0.5f, 0.5f);

		initialBlack.from = initialColor;
		initialBlack.duration = duration;

		DoLBPKMenu();
	}

	public Coroutine StartMainGame() {
		return StartCoroutine(StartMainGameRoutine());
	}

	IEnumerator StartMainGameRoutine() {
		isPlayingMinigame = false;

		audioListenerTransform.parent = audioListenerParents[0];
		audioListenerTransform.localPosition = Vector3.zero;
		audioListenerTransform.localRotation = Quaternion.identity;

		TokenManager.instance.PlayOut();

		Time.timeScale = 1;

		// Music is silenced before the main game starts; in-game music begins only once its
		// StartGame coroutine has finished.
		MusicHandler.instance.Play(null, 1, 0);

		TokenManager.instance.UseTokens();

		yield return subGames[0].StartGame(this, -1);

		MusicHandler.instance.Play(ingameMusic, 0, 0, musicVolume);

		currentGame = 0;
	}

	void RestartGame() {
		// Stopping all coroutines first cancels any transition in progress, such as a minigame
		// switch, before the restart begins.
		StopAllCoroutines();

		StartCoroutine(RestartRoutine());
	}

	IEnumerator RestartRoutine() {
		TokenManager.instance.PlayOut();
		yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");

		Time.timeScale = 1;

		isDead = false;

		// Quitting completes before the new start, so currentGame is -1 in between.
		yield return QuitAllGames();
		yield return StartMainGame();
	}

	void DoLBPKMenu() {
		PanelManager.instance.ActivatePanel("LBPKMenu");

		TokenManager.instance.PlayIn();
	}

	void QuitToMainMenu() {
		StopAllCoroutines();

		// timeScale persists across level loads, so it is reset here to keep a pause from carrying
		// into the loading scene.
		Time.timeScale = 1;

		StartCoroutine(QuitToMainMenuRoutine());
	}

	IEnumerator QuitToMainMenuRoutine() {

		MissionController.instance.HideMissions();

		TokenManager.instance.PlayOut();
		yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");
		yield return QuitAllGames();

		yield return null;

		LoadingInfo.levelToLoad = "MainMenu";

		UnityEngine.Application.LoadLevel("Loading");
	}

	void GameOver() {
		Debug.Log("Game over!");

		StartCoroutine(GameOverRoutine());
	}

	IEnumerator GameOverRoutine() {
		MusicHandler.instance.Play(menuMusic, 0.5f, 0f);

		TokenManager.instance.PlayIn();
		yield return PanelManager.instance.ActivatePanel("LBPKScoreSummary");
	}

	void PlayRandomMinigame() {
		// Needs a full special-power bar and a successful use of it; if either check fails,
		// nothing happens.
		if(!SpecialPowerManager.instance.specialPowerFull) {
			return;
		}

		if(!SpecialPowerManager.instance.UseSpecialPower()) {
			return;
		}

		// For example, a picker value of true launches minigame 1 and sets the picker to false, so
		// the next trigger launches minigame 2.
		int newGame = czMinigamePicker ? 1 : 2;

		czMinigamePicker = !czMinigamePicker;

		SetMinigame(newGame);
	}

	Coroutine SetMinigame(int game) {
		return StartCoroutine(SetMinigameRoutine(game));
	}

	IEnumerator SetMinigameRoutine(int game) {
		isPlayingMinigame = true;

		TutorialPanelManager.instance.SetActiveState(false);

		MusicHandler.instance.Play(czMusic, 0.5f, 0.5f, 1f, 7.5f);

		// The sprite arrays are indexed by game - 1, so entry 0 belongs to minigame 1.
		characterSprite.atlas = characterSpriteAtlases[game - 1];
		characterSprite.spriteName = characterSpriteIDs[game - 1];
		characterSprite.MakePixelPerfect();

		if(onFadingToMinigame != null) {
			onFadingToMinigame();
		}

		yield return PanelManager.instance.ActivatePanel("LBPKCZIntro");

		if(onDoneFadingToMinigame != null) {
			onDoneFadingToMinigame();
		}

		if(onMinigameStarting != null) {
			onMinigameStarting();
		}

		// The listener waits under the manager while the main game is suspended and the minigame
		// starts.
		audioListenerTransform.parent = this.transform;

		yield return subGames[0].SuspendGame(this, game - 1);

		TutorialPanelManager.instance.SetActiveState(true);

		yield return subGames[game].StartGame(this, -1);
		
		audioListenerTransform.parent = audioListenerParents[game];
		audioListenerTransform.localPosition = Vector3.zero;
		audioListenerTransform.localRotation = Quaternion.identity;

		// Set only after the minigame has started; until then, currentGame still refers to the
		// main game.
		currentGame = game;
		
		isPlayingMinigame = false;
	}

	public Coroutine ReturnFromMinigame(GameBase minigame) {
		return StartCoroutine(ReturnFromMinigameRoutine(minigame));
	}

	/// <summary>
	/// The minigame is stopped, and the main game restarts with currentGame - 1, the index of the
	/// minigame just played. After that the listener is restored, special power is unblocked,
	/// listeners are notified and currentGame goes back to 0.
	/// </summary>
	IEnumerator ReturnFromMinigameRoutine(GameBase minigame) {
		audioListenerTransform.parent = this.transform;

		yield return minigame.StopGame(this, -1);

		MusicHandler.instance.Play(ingameMusic, 0.5f, 0.5f);

		// The listener takes the anchor's world pose while still parented to the manager, and is
		// reparented once the main game is running.
		audioListenerTransform.position = audioListenerParents[0].position;
		audioListenerTransform.rotation = audioListenerParents[0].rotation;

		yield return subGames[0].StartGame(this, currentGame - 1);
		
		audioListenerTransform.parent = audioListenerParents[0];
		audioListenerTransform.localPosition = Vector3.zero;
		audioListenerTransform.localRotation = Quaternion.identity;
		
		SpecialPowerManager.instance.UnBlockSpecialPower();

		if(onMinigameFinished != null) {
			onMinigameFinished();
		}

		currentGame = 0;
	}

	Coroutine QuitAllGames() {
		return StartCoroutine(QuitAllGamesRoutine());
	}

	IEnumerator QuitAllGamesRoutine() {
		isPlayingMinigame = false;

		Debug.Log("Qutting game: " + currentGame);

		// Aborts the minigame first and the main game after it. When currentGame is -1, nothing is
		// aborted.
		if(currentGame == 0) {
			yield return subGames[0].AbortGame(this, -1);
		}

		if(currentGame > 0) {
			yield return subGames[currentGame].AbortGame(this, -1);
			yield return subGames[0].AbortGame(this, -1);
		}

		currentGame = -1;
		SpecialPowerManager.instance.UnBlockSpecialPower();
	}

	void PauseGame() {
		// The current panel is remembered so that ResumeGameRoutine can return to it.
		Time.timeScale = 0;
		
		currentPanelAtPause = PanelManager.instance.currentPanel;

		MissionController.instance.ShowMissions();

		PanelManager.instance.ActivatePanel("LBPKPause");
	}

	void Kill() {
		StartCoroutine(KillPlayerRoutine());
	}

	string panelBeforeDeath;

	IEnumerator KillPlayerRoutine() {
		// Ignores a kill when no game is running, a death is already being handled, or the time
		// manager is respawning. The panel restored afterwards is the HUD if time is left,
		// otherwise the score summary, unless SetPanelBeforeDeath changes it during the sequence.
		if(currentGame >= 0 && !isDead && !LBPKTimeManager.instance.respawning) {
			if(LBPKTimeManager.instance.HasTimeLeft()) {
				panelBeforeDeath = "LBPKGUI";
			} else {
				panelBeforeDeath = "LBPKScoreSummary";
			}

			PanelManager.instance.ActivatePanel(string.Empty);
		
			// isDead is set before the first yield so that repeated kill calls are rejected while
			// this one runs.
			isDead = true;
			yield return subGames[currentGame].KillPlayer(this, -1);
			yield return null;

			yield return subGames[currentGame].ResetPlayer(this, -1);
			isDead = false;

			PanelManager.instance.ActivatePanel(panelBeforeDeath);
			
		}
	}

	void ResumeGame() {
		StartCoroutine(ResumeGameRoutine());
	}

	IEnumerator ResumeGameRoutine() {
		MissionController.instance.HideMissions();
		yield return PanelManager.instance.ActivatePanel(currentPanelAtPause);
		// Time resumes only after the panel transition has finished.
		Time.timeScale = 1;
	}

	public void SetPanelBeforeDeath(string panel) {
		panelBeforeDeath = panel;
	}

	void JumpToNextCheckpoint() {
		if(onMinigameStarting != null) {
			onMinigameStarting();
		}

		if(onMinigameFinished != null) {
			onMinigameFinished();
		}

		subGames[0].ResetPlayer(this, -1);
	}

	void PlayLBPKCZ1() {
		// Unlike PlayRandomMinigame, these reset special power and switch without checking that
		// the bar is full.
		SpecialPowerManager.instance.ResetSpecialPower();
		SetMinigame(1);
	}

	void PlayLBPKCZ2() {
		SpecialPowerManager.instance.ResetSpecialPower();
		SetMinigame(2);
	}
}
