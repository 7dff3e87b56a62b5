/*
 * Runs a timed bonus game as a GameBase: each public lifecycle method starts a matching routine on
 * the caller's MonoBehaviour and returns its Coroutine, so the caller can wait on it. Listeners
 * join in two stages. They subscribe to onInitialize and onDeinitialize themselves, and when
 * onInitialize fires they add their onActivateGame and onDeactivateGame handlers. So Initialize
 * must fire before onActivateGame, and the deactivate event must fire before Deinitialize.
 * Starting activates the object, marks the game as played, shows its GUI panel and starts a timer
 * that hands control back to INFGameManager with the main game to be resumed.
 */
using UnityEngine;
using System.Collections;

public class INFCZ1Game : GameBase {

    public static event GameStateHandler onGameStart;
    public static event GameStateHandler onGameEnd;

    public static event GameStateHandler onInitialize;
    public static event GameStateHandler onDeinitialize;

    public static event GameStateHandler onActivateGame;
    public static event GameStateHandler onDeactivateGame;

    [SerializeField]
    private CheckBoolsAchievement[] hasPlayedAchievements;

    /// <summary>
    /// Guards Initialize and Deinitialize so that each event fires once per start and stop pair,
    /// even if either method is called twice.
    /// </summary>
    private bool isInitialized;

    [SerializeField]
    private float timeLimit = 10f;

    [SerializeField]
    private string gamePlayedPlayerPrefsID = "INFCZ1_Played";

    /// <summary>
    /// None of these routines reads the variant argument.
    /// </summary>
    public override Coroutine StartGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(this.StartGameRoutine());
    }

    public override Coroutine SuspendGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(this.SuspendGameRoutine());
    }

    public override Coroutine StopGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(this.StopGameRoutine());
    }

    public override Coroutine AbortGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(this.AbortGameRoutine());
    }

    public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1) {
        return behaviourToPlayFrom.StartCoroutine(this.ResetPlayerRoutine());
    }

    private IEnumerator StartGameRoutine() {
        this.gameObject.SetActive(true);

        yield return null;

        this.Initialize();

        PlayerPrefs.SetInt(gamePlayedPlayerPrefsID, 1);

        yield return null;

        foreach(CheckBoolsAchievement achievement in hasPlayedAchievements) {
            achievement.CheckBools();
        }

        PanelManager.instance.ActivatePanel("INFCZ1GUI");

        if(onActivateGame != null) {
            onActivateGame();
        }

        if(onGameStart != null) {
            onGameStart();
        }

        // The timer runs on this component, not on the caller's, so deactivating this object in
        // StopGameRoutine or AbortGameRoutine also stops it.
        this.StartCoroutine(GameRoutine());
    }

    private IEnumerator SuspendGameRoutine() {
        yield return null;
        // Suspension is not supported: a frame later this routine only logs an error and leaves
        // the game running.
        Debug.LogError("MINIGAMES SHOULD NEVER BE SUSPENDED!");
    }

    private IEnumerator StopGameRoutine() {
        this.gameObject.SetActive(false);

        if(onDeactivateGame != null) {
            onDeactivateGame();
        }
        if(onGameEnd != null) {
            onGameEnd();
        }

        yield return null;

        // Deinitialize comes last because it makes listeners drop their activation handlers; if it
        // ran earlier, they would miss onDeactivateGame.
        this.Deinitialize();
    }

    private IEnumerator AbortGameRoutine() {
        yield return PanelManager.instance.ActivatePanel("INFFadeOut");

        this.gameObject.SetActive(false);

        if(onDeactivateGame != null) {
            onDeactivateGame();
        }
        if(onGameEnd != null) {
            onGameEnd();
        }

        yield return null;

        this.Deinitialize();
    }

    private IEnumerator ResetPlayerRoutine() {
        yield return null;
    }

    private IEnumerator GameRoutine() {
        float timeElapsed = 0f;

        // Time.deltaTime follows Time.timeScale, so the limit is in scaled seconds. At 60 fps and
        // a scale of 1, 10 s takes about 600 frames; at a scale of 0 the loop never ends.
        while(timeElapsed < this.timeLimit) {
            timeElapsed += Time.deltaTime;

            yield return null;
        }

        INFGameManager.instance.ReturnFromMinigame(this, true);
    }

    private void Initialize() {
        if(this.isInitialized) {
            return;
        }
        this.isInitialized = true;

        if(onInitialize != null) {
            onInitialize();
        }
    }

    private void Deinitialize() {
        if(!this.isInitialized) {
            return;
        }
        this.isInitialized = false;

        if(onDeinitialize != null) {
            onDeinitialize();
        }
    }

    public delegate void GameStateHandler();
}
