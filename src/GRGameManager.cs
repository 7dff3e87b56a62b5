/*
 * Runs the game's top-level flow: the menu, the intro, the main game in subGames[0], the two
 * minigames in subGames[1] and subGames[2], death, respawn, pause, restart and quitting. Most
 * transitions are coroutines that first wait on a PanelManager panel, often the "GRFadeOut" fade,
 * and then start, suspend, stop or abort a GameBase. The fields currentGame, isDead, hasRespawn,
 * playingMinigame and restarting are shared by these routines and decide which of them may act.
 * Static events let other components react to each change of state.
 */
using UnityEngine;
using System.Collections;

public class GRGameManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the most recently awoken manager, so other components can reach it without a
    /// reference.
    /// </summary>
    public static GRGameManager instance;

    public GameObject introRoot;
    public Animation katIntroAnimation;
    /// <summary>
    /// Indexed by game number: 0 is the main game, 1 and 2 are the minigames chosen in SetMinigame.
    /// Several methods index 0 to 2 directly, so at least three entries are needed.
    /// </summary>
    public GameBase[] subGames;

    public TweenColor initialBlack;
    public AudioClip ingameMusic;

    [SerializeField]
    private UISprite characterSprite;
    [SerializeField]
    private string[] characterSpriteIDs;
    [SerializeField]
    private UIAtlas[] characterSpriteAtlases;

    [SerializeField]
    private AudioClip czMusic;

    [SerializeField]
    private PanelTransitionContainer extraLifePowerPanel;
    [SerializeField]
    private float extraLifePowerPanelDuration;

    public RotationConstraint skyBoxConstraint;
    /// <summary>
    /// Element 0 is applied in the menu and element 1 during play, so at least two entries are
    /// needed.
    /// </summary>
    public RotationConstraintSettings[] skyBoxConstraintTargets;
    public string idleAnimationName = "Idle";
    public string introAnimationName = "Idle_01";

    public float ingameMusicVolume = 0.6f;
    public string extraLifeID = "GRBoost1ToggleState";

    public delegate void GameStateHandler();
    public static event GameStateHandler onMinigameStarting;
    public static event GameStateHandler onMinigameFinished;
    public static event GameStateHandler onPlayerWasKilled;
    public static event GameStateHandler onPlayerRespawn;
    public static event GameStateHandler onGameOver;
    public static event GameStateHandler onFadingToMinigame;
    public static event GameStateHandler onDoneFadingToMinigame;

    public string deathSound = "KatDies";

    private string currentPanelAtPause;
    /// <summary>
    /// -1 when no game runs, 0 for the main game, and 1 or 2 while that minigame replaces it.
    /// QuitAllGamesRoutine reads it to decide what to abort.
    /// </summary>
    private int currentGame = -1;

    private bool isDead = false;
    private bool hasRespawn = false;
    private bool playingMinigame = false;
    /// <summary>
    /// Once set, later starts skip the intro animation.
    /// </summary>
    private bool startedBefore = false;

    /// <summary>
    /// Randomised in Start, so the first minigame picked by button 2 is 1 or 2 with equal odds.
    /// </summary>
    private bool czMinigamePicker = false;

    /// <summary>
    /// Set by RestartGame and cleared at the end of the start sequence. Kill is ignored while it is
    /// true.
    /// </summary>
    private bool restarting = false;

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        InputManager.onButton2Click += PlayRandomMinigame;
    }

    void OnDisable() {
        InputManager.onButton2Click -= PlayRandomMinigame;
    }

	// Use this for initialization
	IEnumerator Start () {
        czMinigamePicker = Random.value > 0.5f ? true : false;
        PanelManager.instance.ActivatePanelImmediately("GRFadeOut");

        // The fade tween is set to start from black with zero duration, so the screen goes black
        // at once. Its saved colour and duration are put back after the wait, so later fades
        // animate normally.
        float fadeDuration = initialBlack.duration;
        Color fadeFromColor = initialBlack.from;
        initialBlack.from = Color.black;
        initialBlack.duration = 0;

        yield return null;
        yield return null;
        subGames[0].gameObject.SetActive(false);
        subGames[1].gameObject.SetActive(false);
        subGames[2].gameObject.SetActive(false);
        yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(0.5f, this);

        MusicHandler.instance.Play(ingameMusic, 0.5f, 0.5f, ingameMusicVolume);

        initialBlack.from = fadeFromColor;
        initialBlack.duration = fadeDuration;

        DoGRMenu();
	}
    
    /// <summary>
    /// Returns the Coroutine so callers such as RestartRoutine can yield on the whole start
    /// sequence, including the two seconds of missions.
    /// </summary>
    public Coroutine StartMainGame() {
        return StartCoroutine(StartMainGameRoutine());
    }

    IEnumerator StartMainGameRoutine() {
        TokenManager.instance.PlayOut();
        TokenManager.instance.UseTokens();

        // Resets time scale because a restart can begin from the pause screen, where PauseGame
        // sets it to 0.
        Time.timeScale = 1;

        if (TokenManager.instance.extraLifeUnlocked) {
            hasRespawn = true;
        }

        if (!startedBefore) {
            PanelManager.instance.ActivatePanel(string.Empty);
            introRoot.SetActive(true);
            katIntroAnimation.CrossFade(introAnimationName);
            subGames[0].gameObject.SetActive(false);
            subGames[1].gameObject.SetActive(false);
            subGames[2].gameObject.SetActive(false);
            // Waits until one second before the intro clip ends, so the fade overlaps its last
            // second. Example: a 4-second clip gives a 3-second wait.
            yield return new WaitForSeconds(katIntroAnimation.GetClip(introAnimationName).length - 1);
        }

        MissionController.instance.ShowMissions();
        yield return PanelManager.instance.ActivatePanel("GRFadeOut");

        // The play sky rotation and the hiding of the intro take place while the fade panel covers
        // the screen.
        skyBoxConstraint.ConfigureRotationConstraint(skyBoxConstraintTargets[1]);
        introRoot.SetActive(false);
        // ReturnFromMinigameRoutine calls the same StartGame with currentGame - 1 instead of -1.
        yield return subGames[0].StartGame(this, -1);

        // If the last run ended in death, pause, kills and button 2 stay blocked until this point.
        isDead = false;

        MusicHandler.instance.Play(ingameMusic, 0, 0, ingameMusicVolume);

        currentGame = 0;

        startedBefore = true;
        restarting = false;

        yield return new WaitForSeconds(2.0f);

        MissionController.instance.HideMissions();
        
    }

    /// <summary>
    /// StopAllCoroutines cancels any transition still running on this behaviour before the restart
    /// sequence begins.
    /// </summary>
    private void RestartGame() {
        StopAllCoroutines();
        restarting = true;
        Time.timeScale = 1;
        StartCoroutine(RestartRoutine());
    }

    IEnumerator RestartRoutine() {
        MissionController.instance.ShowMissions();
        yield return PanelManager.instance.ActivatePanel("GRFadeOut");

        // Aborts whatever currentGame says is running and sets it to -1 before the main game
        // starts again.
        yield return QuitAllGames();
        yield return StartMainGame();
    }

    /// <summary>
    /// Restores the menu state: the menu sky rotation, tokens shown, all three sub-games hidden,
    /// and the intro character idling.
    /// </summary>
    void DoGRMenu() {
        skyBoxConstraint.ConfigureRotationConstraint(skyBoxConstraintTargets[0]);

        TokenManager.instance.PlayIn();

        subGames[0].gameObject.SetActive(false);
        subGames[1].gameObject.SetActive(false);
        subGames[2].gameObject.SetActive(false);

        introRoot.SetActive(true);
        katIntroAnimation.Play(idleAnimationName);

        PanelManager.instance.ActivatePanel("GRMenu");
    }

    private void QuitToMainMenu() {
        StopAllCoroutines();
        Time.timeScale = 1;
        StartCoroutine(QuitToMainMenuRoutine());        
    }

    IEnumerator QuitToMainMenuRoutine() {
        yield return PanelManager.instance.ActivatePanel("GRFadeOut");

        yield return QuitAllGames();

        yield return null;

        LoadingInfo.levelToLoad = "MainMenu";
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// Reached when a death finds no extra life. isDead stays true afterwards, so pause, button 2
    /// and further kills are ignored until a restart.
    /// </summary>
    void GameOver() {
        Debug.Log("Game over!");
        if (onGameOver != null) {
            onGameOver();
            AudioManager.instance.Play(deathSound);
        }

        StartCoroutine(GameOverRoutine());
    }

    IEnumerator GameOverRoutine() {
        TokenManager.instance.PlayIn();
        yield return PanelManager.instance.ActivatePanel("GRScoreSummary");
    }
    
    /// <summary>
    /// Bound to button 2. It is ignored while dead, or when the special power is not full or cannot
    /// be spent. The minigame alternates between 1 and 2 on each successful call.
    /// </summary>
    private void PlayRandomMinigame() {
        if (isDead) { return; }
        if (!SpecialPowerManager.instance.specialPowerFull) { return; }
        if (!SpecialPowerManager.instance.UseSpecialPower()) { return; }
        int minigame = czMinigamePicker ? 1 : 2;
        czMinigamePicker = !czMinigamePicker;
        SetMinigame(minigame);
    }

    Coroutine SetMinigame(int game) {
        return StartCoroutine(SetMinigameRoutine(game));
    }

    /// <summary>
    /// Sets playingMinigame so kills are ignored, shows the chosen minigame's character sprite
    /// behind the "GRCZIntro" panel, then suspends the main game and starts subGames[game].
    /// Example: game 2 uses atlas and sprite entry 1, passes 1 to SuspendGame and starts
    /// subGames[2].
    /// </summary>
    IEnumerator SetMinigameRoutine(int game) {
        playingMinigame = true;
        TutorialPanelManager.instance.SetActiveState(false);

        MusicHandler.instance.Play(czMusic, 0.5f, 0.5f, 1f, 7.5f);

        characterSprite.atlas = characterSpriteAtlases[game - 1];
        characterSprite.spriteName = characterSpriteIDs[game - 1];
        characterSprite.MakePixelPerfect();

        if (onFadingToMinigame != null) { onFadingToMinigame(); };
        yield return PanelManager.instance.ActivatePanel("GRCZIntro");
        if (onDoneFadingToMinigame != null) { onDoneFadingToMinigame(); };

        if (onMinigameStarting != null ) { onMinigameStarting(); }

        yield return subGames[0].SuspendGame(this, game - 1); //Stop INF game
        TutorialPanelManager.instance.SetActiveState(true);
        yield return subGames[game].StartGame(this, -1); //Start new minigame

        // currentGame changes only after the minigame has started. A quit during the intro
        // therefore aborts just the main game.
        currentGame = game;
    }

    public Coroutine ReturnFromMinigame(GameBase minigame) {
        return StartCoroutine(ReturnFromMinigameRoutine(minigame));
    }

    /// <summary>
    /// Stops the minigame, restores the play sky and music, and resumes the main game with
    /// currentGame - 1, the same index that was given to SuspendGame. Only then does it unblock the
    /// special power and set currentGame back to 0.
    /// </summary>
    IEnumerator ReturnFromMinigameRoutine(GameBase minigame) {
        yield return minigame.StopGame(this, -1); //Stop game

        skyBoxConstraint.ConfigureRotationConstraint(skyBoxConstraintTargets[1]);
        MusicHandler.instance.Play(ingameMusic, 0.5f, 0.5f, ingameMusicVolume);
        yield return subGames[0].StartGame(this, currentGame - 1); //resume INF

        SpecialPowerManager.instance.UnBlockSpecialPower();

        if (onMinigameFinished != null) { onMinigameFinished(); }

        currentGame = 0;
        playingMinigame = false;
    }

    private Coroutine QuitAllGames() {
        return StartCoroutine(QuitAllGamesRoutine());
    }

    /// <summary>
    /// With currentGame 1 or 2, the minigame is aborted before the suspended main game. With -1
    /// nothing is aborted, but the state below is still reset.
    /// </summary>
    IEnumerator QuitAllGamesRoutine() {
        Debug.Log("Qutting game: " + currentGame);
        if (currentGame == 0) { yield return subGames[0].AbortGame(this, -1); }
        if (currentGame > 0) { 
            yield return subGames[currentGame].AbortGame(this, -1);
            yield return subGames[0].AbortGame(this, -1);
        }
        currentGame = -1;
        // A minigame cut short by a restart or quit never reaches ReturnFromMinigameRoutine.
        playingMinigame = false;
        SpecialPowerManager.instance.UnBlockSpecialPower();
    }

    private void PauseGame() {
        // Ignored while dead. The current panel is saved so ResumeRoutine can return to it, and
        // time stops at once.
        if (isDead) { return; }
        Time.timeScale = 0;
        currentPanelAtPause = PanelManager.instance.currentPanel;

        MissionController.instance.ShowMissions();
        PanelManager.instance.ActivatePanel("GRPause");
    }

    private void Kill() {
        // Ignored during a minigame and while a restart is running.
        if (playingMinigame || restarting) { return; }
        StartCoroutine(KillPlayerRoutine());
    }

    IEnumerator KillPlayerRoutine() {
        // Acts only while a game runs and the player is not already dead, so repeated kills count
        // once. The first death with hasRespawn set uses it up and respawns the player; any later
        // death ends the game.
        if (currentGame >= 0) {
            if (!isDead) {
                if (onPlayerWasKilled != null) { onPlayerWasKilled(); }

                isDead = true;
                yield return null; //Wait for debug kills;
                if (hasRespawn) {
                    hasRespawn = false;
                    RespawnPlayer();
                } else {
                    GameOver();
                }
            }
        }        
    }

    public void RespawnPlayer() {
        StartCoroutine(RespawnPlayerRoutine());
    }

    /// <summary>
    /// Shows the extra-life panel, fades out, fires onPlayerRespawn and keeps the panel up for
    /// extraLifePowerPanelDuration seconds. Then it resets the player and returns to "GRGUI".
    /// isDead stays true until then, so pause and button 2 are ignored meanwhile.
    /// </summary>
    IEnumerator RespawnPlayerRoutine() {
        extraLifePowerPanel.TransitionIn();

        yield return PanelManager.instance.ActivatePanel("GRFadeOut");
        if (onPlayerRespawn != null) { onPlayerRespawn(); }
        yield return new WaitForSeconds(extraLifePowerPanelDuration);
        
        extraLifePowerPanel.TransitionOut();

        isDead = false;
        subGames[0].ResetPlayer(this, -1);
        yield return PanelManager.instance.ActivatePanel("GRGUI");
    }

    void ResumeGame() {
        StartCoroutine(ResumeRoutine());
    }

    IEnumerator ResumeRoutine() {
        MissionController.instance.HideMissions();
        yield return PanelManager.instance.ActivatePanel(currentPanelAtPause);
        // Time resumes only once the saved panel is active again.
        Time.timeScale = 1;
    }

    private void PlayGRCZ1() {
        Debug.Log("DEBUG: PLAYING GRCZ1!");
        // Starts minigame 1 directly, without the checks in PlayRandomMinigame, after resetting
        // the special power.
        SpecialPowerManager.instance.ResetSpecialPower();
        SetMinigame(1);
    }

    private void PlayGRCZ2() {
        Debug.Log("DEBUG: PLAYING GRCZ2!");
        SpecialPowerManager.instance.ResetSpecialPower();
        SetMinigame(2);
    }
}
