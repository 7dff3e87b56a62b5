/*
 * Coordinates the main game at subGames[0] and the bonus games at indexes 1 and 2, tracking which
 * one runs in currentGame (-1 none, 0 main, above 0 a bonus). Start sets up the scene and the
 * menu. Starting, bonus switches, returns, restarts and quits are coroutines on this component
 * that wait on the games' own lifecycle coroutines. A bonus game is entered through SetMinigame,
 * optionally suspending the main game, and left through ReturnFromMinigame, which resumes the main
 * game if asked; QuitAllGames aborts whatever is running. While this component is enabled, button
 * 2 tries to start a random bonus game.
 */
using UnityEngine;
using System.Collections;

public class INFGameManager : MonoBehaviour {

    public static event GameStateHandler onMinigameStarting;
    public static event GameStateHandler onMinigameFinished;

    public static INFGameManager instance;

    [SerializeField]
    private GameObject introScene;
    [SerializeField]
    private GameBase[] subGames;
    [SerializeField]
    private TweenColor initialBlack;

    [SerializeField]
    private AudioClip menuMusic;
    [SerializeField]
    private AudioClip ingameMusic;

    [SerializeField]
    private float menuMusicVolume = 1f;
    [SerializeField]
    private float ingameMusicVolume = 0.5f;

    /// <summary>
    /// Stays -1 until the main game has started, and returns to -1 after QuitAllGames. It is set
    /// only once a start coroutine has finished.
    /// </summary>
    private int currentGame = -1;

    private string currentPanelAtPause;

    private void Awake() {
        INFGameManager.instance = this;
    }

    private void OnEnable() {
        InputManager.onButton2Click += this.PlayRandomMinigame;
    }

    private void OnDisable() {
        InputManager.onButton2Click -= this.PlayRandomMinigame;
    }

    public static event GameStateHandler onSetup0;
    public static event GameStateHandler onSetup1;
    public static event GameStateHandler onSetup2;

    private IEnumerator Start() {
        // The three setup events fire in order 0, 1, 2 in the same frame, behind an immediate
        // fade-out.
        PanelManager.instance.ActivatePanelImmediately("INFFadeOut");

        if (onSetup0 != null) {
            onSetup0();
        }

        if (onSetup1 != null) {
            onSetup1();
        }

        if (onSetup2 != null) {
            onSetup2();
        }

        // The tween's duration and start colour are held here, forced to black and zero during
        // setup, and restored before the menu appears.
        float duration = this.initialBlack.duration;
        Color from = this.initialBlack.from;
        this.initialBlack.from = Color.black;
        this.initialBlack.duration = 0f;

        yield return null;
        yield return null;
        
        // Requires at least three sub-games, which are hidden two frames after setup.
        this.subGames[0].gameObject.SetActive(false);
        this.subGames[1].gameObject.SetActive(false);
        this.subGames[2].gameObject.SetActive(false);

        yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(0.5f, this);

        MusicHandler.instance.Play(this.menuMusic, 1f, 1f, this.menuMusicVolume);

        this.initialBlack.from = from;
        this.initialBlack.duration = duration;

        this.DoINFMenu();
    }

    public Coroutine StartMainGame() {
        return this.StartCoroutine(this.StartMainGameRoutine());
    }

    private IEnumerator StartMainGameRoutine() {
        yield return PanelManager.instance.ActivatePanel("INFFadeOut");

        this.introScene.SetActive(false);

        MusicHandler.instance.Play(this.ingameMusic, 1f, 1f, this.ingameMusicVolume);

        yield return this.subGames[0].StartGame(this);
        // Runs only after the main game's start routine finishes, including its fade and
        // one-second wait.
        Time.timeScale = 1f;

        this.currentGame = 0;
    }

    private void RestartGame() {
        // StopAllCoroutines also ends game routines that used this component to run, such as a
        // main game start still in progress.
        this.StopAllCoroutines();
        this.StartCoroutine(this.RestartRoutine());
    }

    private IEnumerator RestartRoutine() {
        yield return PanelManager.instance.ActivatePanel("INFFadeOut");

        yield return this.QuitAllGames();

        yield return this.StartMainGame();
    }

    private void DoINFMenu() {
        PanelManager.instance.ActivatePanel("INFMenu");
    }

    private void QuitToMainMenu() {
        this.StopAllCoroutines();

        // The time scale is restored first, since pause and game over set it to 0.
        Time.timeScale = 1f;

        this.StartCoroutine(this.QuitToMainMenuRoutine());
    }

    private IEnumerator QuitToMainMenuRoutine() {
        yield return PanelManager.instance.ActivatePanel("INFFadeOut");

        yield return this.QuitAllGames();

        yield return null;

        // QuitAllGames finishes before the scene switch, so the games' end events fire in this
        // scene.
        LoadingInfo.levelToLoad = "MainMenu";
        LoadingInfo.lastLevel = Application.loadedLevelName;

        Application.LoadLevel("Loading");
    }

    public void GameOver() {
        this.StartCoroutine(this.GameOverRoutine());
    }

    private IEnumerator GameOverRoutine() {
        MusicHandler.instance.Play(this.menuMusic, 1f, 1f, this.menuMusicVolume);

        Time.timeScale = 0f;

        yield return PanelManager.instance.ActivatePanel("INFScoreSummary");
    }

    /// <summary>
    /// Requires a full special-power meter and spends it; a blocked meter starts nothing. Random.value
    /// of 0.5 or more picks game 1, which suspends the main game; otherwise game 2, which runs beside it.
    /// </summary>
    private void PlayRandomMinigame() {
        if (!SpecialPowerManager.instance.specialPowerFull) {
            return;
        }

        if (!SpecialPowerManager.instance.UseSpecialPower()) {
            return;
        }

        int game = Random.value >= 0.5f ? 1 : 2;

        this.SetMinigame(game, game == 2 ? false : true);

        // LBPCZMoveStart is called as soon as SetMinigame returns. By then the coroutine has run
        // only to its first yield, so the bonus game's object is active but not yet initialized.
        if(game == 2) {
            var main = subGames[0].GetComponent<INFGame>();
            main.LBPCZMoveStart();
        }
    }

    /// <summary>
    /// Unlike PlayRandomMinigame, these direct starts skip the special-power meter.
    /// </summary>
    private void PlayMinigame1() {
        this.SetMinigame(1, true);
    }

    private void PlayMinigame2() {
        this.SetMinigame(2, false);

        var main = subGames[0].GetComponent<INFGame>();
        main.LBPCZMoveStart();
    }

    private Coroutine SetMinigame(int game, bool suspendMainGame) {
        return this.StartCoroutine(this.SetMinigameRoutine(game, suspendMainGame));
    }

    private IEnumerator SetMinigameRoutine(int game, bool suspendMainGame) {

        if(INFGameManager.onMinigameStarting != null) {
            INFGameManager.onMinigameStarting();
        }

        if(suspendMainGame) {
            // The variant is game - 1, so 0 for game 1; INFGame's routines do not read it.
            yield return this.subGames[0].SuspendGame(this, game - 1);
        }
        yield return this.subGames[game].StartGame(this);

        // currentGame changes only once the bonus game's start routine has finished.
        this.currentGame = game;
    }

    public Coroutine ReturnFromMinigame(GameBase minigame, bool resumeMainGame) {
        return this.StartCoroutine(this.ReturnFromMinigameRoutine(minigame, resumeMainGame));
    }

    /// <summary>
    /// The main game is restarted only when it was suspended. currentGame still holds the bonus
    /// index here, so the variant is that index - 1. The special power is unblocked before
    /// onMinigameFinished.
    /// </summary>
    private IEnumerator ReturnFromMinigameRoutine(GameBase minigame, bool resumeMainGame) {
        yield return minigame.StopGame(this);
        if(resumeMainGame) {
            // With currentGame 1, the main game gets variant 0. Its isStarted is still true, so it
            // takes the resume path without a new onGameStart.
            yield return this.subGames[0].StartGame(this, currentGame - 1);
        }

        SpecialPowerManager.instance.UnBlockSpecialPower();

        if(INFGameManager.onMinigameFinished != null) {
            INFGameManager.onMinigameFinished();
        }

        // Reset to 0 for both bonus games, since the main game is either running again or never
        // stopped.
        this.currentGame = 0;
    }

    private Coroutine QuitAllGames() {
        return this.StartCoroutine(this.QuitAllGamesRoutine());
    }

    /// <summary>
    /// Aborts the bonus game before the main game. At -1 nothing is aborted; afterwards currentGame
    /// is always -1, and the special power of a bonus game cut short is unblocked.
    /// </summary>
    private IEnumerator QuitAllGamesRoutine() {
        if(this.currentGame == 0) {
            yield return this.subGames[0].AbortGame(this);
        }
        if(this.currentGame > 0) {
            // The bonus game is aborted before the main game. A suspended main game initializes
            // again inside its abort, so its end listeners still run.
            yield return this.subGames[this.currentGame].AbortGame(this);
            yield return this.subGames[0].AbortGame(this);
        }

        this.currentGame = -1;
        SpecialPowerManager.instance.UnBlockSpecialPower();
    }

    private void PauseGame() {
        Time.timeScale = 0f;

        this.currentPanelAtPause = PanelManager.instance.currentPanel;

        PanelManager.instance.ActivatePanel("INFPause");
    }

    private void ResetButton() {
        // Nothing is reset when no game is running (-1).
        if(this.currentGame >= 0) {
            this.subGames[this.currentGame].ResetPlayer(this);
        }
    }

    private IEnumerator ResumeGame() {
        // The time scale is restored only after the remembered panel finishes activating.
        yield return PanelManager.instance.ActivatePanel(this.currentPanelAtPause);

        Time.timeScale = 1f;
    }

    private void JumpToNextCheckpoint() {
        // Raises onMinigameFinished without stopping any bonus game, then resets the main game's
        // player.
        if(INFGameManager.onMinigameFinished != null) {
            INFGameManager.onMinigameFinished();
        }
        this.subGames[0].ResetPlayer(this);
    }

    private void PlayINFCZ1() {
        // ResetSpecialPower is called instead of the full-meter check and UseSpecialPower.
        SpecialPowerManager.instance.ResetSpecialPower();

        this.SetMinigame(1, true);
    }

    private void PlayINFCZ2() {
        SpecialPowerManager.instance.ResetSpecialPower();

        this.SetMinigame(2, false);

        var main = subGames[0].GetComponent<INFGame>();
        main.LBPCZMoveStart();
    }

    public delegate void GameStateHandler();
}
