/*
 * Runs one minigame session as a chain of coroutines. StartGame activates the object, plays the
 * intro animation while briefly showing a lightning renderer, then raises the static activate and
 * start events, shows the game panel and tutorial, and starts a timer that hands control back to
 * LBPKGameManager after timeLimit seconds. StopGame plays an outro animation and then fades, while
 * AbortGame fades at once; both then hide the object, raise the deactivate and end events and
 * finally Deinitialize. The isInitialized flag keeps onInitialize and onDeinitialize paired, so
 * each fires once per session.
 */
using UnityEngine;
using System.Collections;

public class LBPKCZ1Game : GameBase {
    [System.Serializable]
    public class AnimationInfo
    {
        public Animation animationNode;
        public string animationName;
    }

    public string gamePlayedPlayerPrefsID = "LBPKCZ1_Played";
	public float timeLimit = 10.0f;
    [SerializeField]
    private string tutorialID;

    public float introLightningDisableTime = 1f;

    /// <summary>
    /// Index 0 is the intro clip and index 1 the outro clip; the routines index them directly, so
    /// at least two entries are needed.
    /// </summary>
    public AnimationInfo[] animInfo;
    public CheckBoolsAchievement[] hasPlayedAchievements;
    public Renderer introLightningRenderer;

    public float fadeOutFastOffset = 0.25f;

    public delegate void GameStateHandler();
    public static event GameStateHandler onGameStart;
    public static event GameStateHandler onGameEnd;
    public static event GameStateHandler onInitialize;
    public static event GameStateHandler onDeinitialize;
    public static event GameStateHandler onActivateGame;
    public static event GameStateHandler onDeactivateGame;

    public static event GameStateHandler onGameOutro;

    [SerializeField]
    private FlurryEventBase[] onGameStartFlurryEvents;
    [SerializeField]
    private FlurryEventBase[] onGameEndFlurryEvents;

    private bool isInitialized;

    /// <summary>
    /// Each entry point hosts its routine on the caller's behaviour, not on this one, and ignores
    /// variant; Unity stops coroutines when their host's GameObject is deactivated, so this is what
    /// lets the stop and abort routines continue past SetActive(false).
    /// </summary>
    public override Coroutine StartGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(StartGameRoutine());
    }

    public override Coroutine SuspendGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(SuspendGameRoutine());
    }

    public override Coroutine StopGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(StopGameRoutine());
    }

    public override Coroutine AbortGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(AbortGameRoutine());
    }

    public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(ResetPlayerRoutine());
    }

    private IEnumerator StartGameRoutine() {
        gameObject.SetActive(true);

        // Gives the freshly activated object one frame before events fire and the intro starts.
        yield return null;

        foreach (FlurryEventBase flurryEvent in onGameStartFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }

        // Guarded, so a second start without a Deinitialize in between does not raise onInitialize
        // again.
        Initialize();

        PanelManager.instance.ActivatePanel(string.Empty);
        animInfo[0].animationNode.Play(animInfo[0].animationName);
        PlayerPrefs.SetInt(gamePlayedPlayerPrefsID, 1);
        introLightningRenderer.enabled = true;
        yield return null;

        // Achievements are checked one frame after the played flag is written to PlayerPrefs.
        foreach (CheckBoolsAchievement achievement in hasPlayedAchievements)
        {
            achievement.CheckBools();
        }

        // Runs alongside the intro wait below, so with the default 1 second the lightning hides
        // while a longer intro clip is still playing.
        StartCoroutine(DelayLightningDisable());

		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(animInfo[0].animationNode.GetClip(animInfo[0].animationName).length, this);
        
        animInfo[0].animationNode.Stop(animInfo[0].animationName);

        // onActivateGame is raised before onGameStart, and both only after the intro clip's full
        // length has passed.
        if (onActivateGame != null) {
            onActivateGame();
        }

        if (onGameStart != null) {
            onGameStart();
        }

        PanelManager.instance.ActivatePanel("LBPKCZ1GUI");

        TutorialPanelManager.instance.PlayTutorial(tutorialID);
        // The timer runs on this component, so it ends if this GameObject is deactivated first,
        // and ReturnFromMinigame is then not called.
        StartCoroutine(GameRoutine());
    }

    private IEnumerator DelayLightningDisable()
    {
        yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(introLightningDisableTime, this);
        introLightningRenderer.enabled = false;
    }

    private IEnumerator SuspendGameRoutine() {
        // Suspension is not handled here: the routine only logs an error a frame later.
        yield return null;
        Debug.LogError("MINIGAMES SHOULD NEVER BE SUSPENDED!");
    }

    private IEnumerator StopGameRoutine() {
        if (onGameOutro != null) {
            onGameOutro();
        }

        animInfo[1].animationNode.Play(animInfo[1].animationName);

        yield return null;

        // Waits the outro length minus fadeOutFastOffset so the fast fade overlaps the clip's end:
        // a 2 s clip with the default 0.25 gives 1.75 s.
        yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(animInfo[1].animationNode.GetClip(animInfo[1].animationName).length - fadeOutFastOffset, this);
        animInfo[1].animationNode.Stop(animInfo[1].animationName);

        // Waits on the value ActivatePanel returns before the object is hidden.
        yield return PanelManager.instance.ActivatePanel("LBPKFadeOutFast");

        gameObject.SetActive(false);

        if (onDeactivateGame != null) {
            onDeactivateGame();
        }

        foreach (FlurryEventBase flurryEvent in onGameEndFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }

        if (onGameEnd != null) {
            onGameEnd();
        }

        // Deinitialize runs one frame after onGameEnd, so onDeinitialize listeners are notified
        // last.
        yield return null;
        Deinitialize();
    }

    private IEnumerator AbortGameRoutine() {
        // Unlike the stop routine, there is no onGameOutro and no outro animation; it fades
        // straight out.
        yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");
        gameObject.SetActive(false);
        if (onDeactivateGame != null) {
            onDeactivateGame();
        }

        foreach (FlurryEventBase flurryEvent in onGameEndFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }

        if (onGameEnd != null) {
            onGameEnd();
        }
        yield return null;
        Deinitialize();
    }

    /// <summary>
    /// Resetting the player does nothing beyond waiting one frame.
    /// </summary>
    private IEnumerator ResetPlayerRoutine() {
        yield return null;
    }

    private IEnumerator GameRoutine() {
        float elapsedTime = 0.0f;
        // Accumulates scaled frame time: timeLimit 10 at 60 fps ends after about 600 frames, and a
        // time scale of 0 holds it.
        while (elapsedTime < timeLimit) {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        LBPKGameManager.instance.ReturnFromMinigame(this);
    }

    private void Awake() {
        foreach (AnimationInfo info in animInfo) {
            // Puts every listed animation state on layer 10 so it takes precedence over states on
            // lower layers of the same Animation component.
            info.animationNode[info.animationName].layer = 10;
        }
    }

    private void Initialize() {
        if (isInitialized) {
            return;
        }

        isInitialized = true;

        if (onInitialize != null) {
            onInitialize();
        }
    }

    private void Deinitialize() {
        if (!isInitialized) {
            return;
        }

        isInitialized = false;

        if (onDeinitialize != null) {
            onDeinitialize();
        }
    }
}
