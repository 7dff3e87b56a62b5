/*
 * Runs one minigame session as a GameBase: each public entry point starts a coroutine on the
 * MonoBehaviour the caller passes in. Start applies render settings, resets the logic manager and
 * raises onInitialize. It then records the played flag, waits introDelay, raises onActivateGame
 * and onGameStart, and hands play to the logic manager's coroutine. Stop and abort raise
 * onDeactivateGame and onGameEnd before onDeinitialize, so listeners that unsubscribe on
 * deinitialize still hear the game end.
 */
using System;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class UNCCZ2 : GameBase {

    [Serializable]
    public enum GameState {
        falling, bounced, missed
    }
    
    [SerializeField]
    private RenderValues renderSettings;
    [SerializeField]
    private UNCCZ2LogicManager miniGameLogic;

    public CheckBoolsAchievement[] hasPlayedAchievements;
    public FlurryEventBase[] onGameStartFlurryEvents;
    public FlurryEventBase[] onGameEndFlurryEvents;

    public delegate void GameStateHandler();
    /// <summary>
    /// Static, so one subscription hears every UNCCZ2 instance; the logic manager and player
    /// controller join the other events only inside their onInitialize handlers.
    /// </summary>
    public static event GameStateHandler onGameStart;
    public static event GameStateHandler onGameEnd;
    public static event GameStateHandler onInitialize;
    public static event GameStateHandler onDeinitialize;
    public static event GameStateHandler onActivateGame;
    public static event GameStateHandler onDeactivateGame;
    
    /// <summary>
    /// Makes Initialize and Deinitialize fire their events once per start/stop pair; a repeated
    /// Initialize would otherwise make subscribers attach their handlers twice.
    /// </summary>
    private bool isInitialized = false;

    [SerializeField]
    private float introDelay = 1f;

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

    public string gamePlayedPlayerPrefsID = "UNCCZ2_Played";
    
    /// <summary>
    /// Initialize must run before onActivateGame is raised, because subscribers attach their
    /// Activate handlers inside the onInitialize callback and would otherwise miss activation.
    /// </summary>
    private IEnumerator StartGameRoutine() {
        renderSettings.Apply();
        miniGameLogic.SetupMinigame();
        gameObject.SetActive(true);
        yield return null;
        Initialize();

        PlayerPrefs.SetInt(gamePlayedPlayerPrefsID, 1);
            
        yield return null;
        foreach(CheckBoolsAchievement achievement in hasPlayedAchievements) {
            achievement.CheckBools();
        }
        foreach (FlurryEventBase flurryEvent in onGameStartFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }

        yield return new WaitForSeconds(introDelay);

        PanelManager.instance.ActivatePanel(string.Empty);
        
        if (onActivateGame != null) {
            onActivateGame();
        }
        
        if (onGameStart != null) {
            onGameStart();
        }
        
        // Started on this object rather than on behaviourToPlayFrom, so deactivating this
        // GameObject stops the game loop.
        StartCoroutine(GameRoutine());
    }
    
    private IEnumerator SuspendGameRoutine() {
        yield return null;
        Debug.LogError("MINIGAMES SHOULD NEVER BE SUSPENDED!");
    }
    
    private IEnumerator StopGameRoutine() {
        // Deactivating first stops GameRoutine; this routine itself continues only if
        // behaviourToPlayFrom lives on another active GameObject.
        gameObject.SetActive(false);
        foreach (FlurryEventBase flurryEvent in onGameEndFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }
        if (onDeactivateGame != null) {
            onDeactivateGame();
        }
        
        if (onGameEnd != null) {
            onGameEnd();
        }
        yield return null;
        Deinitialize();
    }

    private IEnumerator AbortGameRoutine() {
        // Waits for the fade-out panel's coroutine before tearing down; the rest matches
        // StopGameRoutine.
        yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
        gameObject.SetActive(false);
        foreach (FlurryEventBase flurryEvent in onGameEndFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }
        if (onDeactivateGame != null) {
            onDeactivateGame();
        }
        
        if (onGameEnd != null) {
            onGameEnd();
        }
        yield return null;
        Deinitialize();
    }
    
    private IEnumerator ResetPlayerRoutine() {
        yield return null;
    }

    private IEnumerator GameRoutine() {
        // Blocks until CZ2Routine ends, which happens after a missed landing and the fade-out
        // fall, then hands control back to the game manager.
        yield return miniGameLogic.CZ2Logic();
        UNCGameManager.instance.ReturnFromMinigame(this);
    }

    private Vector3 GetBounceLocation(Vector3 previousLocation) {
        return Vector3.zero;
    }

    private void Initialize() {
        if (isInitialized == true)
            return;

        isInitialized = true;
        
        if (onInitialize != null) {
            onInitialize();
        }
    }
    
    private void Deinitialize() {
        if (isInitialized == false)
            return;

        isInitialized = false;
        
        if (onDeinitialize != null) {
            onDeinitialize();
        }
    }
    
}
