/*
 * Runs the climb game's lifecycle for GameBase. Each public call starts a routine that fades
 * panels, switches this object on or off and raises static events in a fixed order. Initialize and
 * Deinitialize are guarded by isInitialized, so onInitialize and onDeinitialize fire once per
 * cycle. isStarted tells a first start apart from a return after SuspendGame, which leaves it set.
 */
using System.Collections;
using UnityEngine;

public class UNCGame : GameBase
{
  [SerializeField]
  private RenderValues renderSettings;
  [SerializeField]
  private GameObject gameCamera;
  [SerializeField]
  private Animation[] countdownTransitionAnimations;
  [SerializeField]
  private string countdownAnimationName;
  [SerializeField]
  private FlurryEventBase[] onGameStartFlurryEvents;
  [SerializeField]
  private FlurryEventBase[] onGameEndFlurryEvents;
  private bool isStarted;
  private bool isInitialized;
  private float countdownTransitionLength;

  public static event UNCGame.GameStateHandler onGameStart;

  public static event UNCGame.GameStateHandler onGameEnd;

  public static event UNCGame.GameStateHandler onGameAbort;

  public static event UNCGame.GameStateHandler onPlayerReset;

  public static event UNCGame.GameStateHandler onInitialize;

  public static event UNCGame.GameStateHandler onDeinitialize;

  public static event UNCGame.GameStateHandler onActivateGame;

  public static event UNCGame.GameStateHandler onDeactivateGame;

  public static event UNCGame.GameStateHandler onSuspendGame;

  public static event UNCGame.GameStateHandler onReturnFromMinigame;

  private void Awake()
  {
    // The countdown length is computed once here, and PlayCountdownAnimation returns it.
    this.countdownTransitionLength = AnimationHelper.CalculateAnimationLength(this.countdownTransitionAnimations, this.countdownAnimationName);
  }

  /// <summary>
  /// Routines run on the caller's behaviour because this object may be inactive, and Stop and Abort
  /// switch it off mid-routine, which would end coroutines running on it.
  /// </summary>
  public override Coroutine StartGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) => behaviourToPlayFrom.StartCoroutine(this.StartGameRoutine());

  public override Coroutine SuspendGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) => behaviourToPlayFrom.StartCoroutine(this.SuspendGameRoutine());

  public override Coroutine StopGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) => behaviourToPlayFrom.StartCoroutine(this.StopGameRoutine());

  public override Coroutine AbortGame(MonoBehaviour behaviourToPlayFrom, int variant = -1) => behaviourToPlayFrom.StartCoroutine(this.AbortGameRoutine());

  public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1) => behaviourToPlayFrom.StartCoroutine(this.ResetPlayerRoutine());

  private IEnumerator StartGameRoutine()
  {
    InputManager.instance.SetReference(Vector3.forward);
    // Waits for the fade panel before changing render settings and cameras.
    yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
    this.renderSettings.Apply();
    this.gameCamera.SetActive(true);
    this.gameObject.SetActive(true);
    // One frame passes after activation before onInitialize fires, and another before the reset
    // and activate events.
    yield return null;
    this.Initialize();
    yield return true;
    if (UNCGame.onPlayerReset != null)
      UNCGame.onPlayerReset();
    else
      Debug.Log("No player reset");
    if (UNCGame.onActivateGame != null)
      UNCGame.onActivateGame();
    else
      Debug.Log("No activate");
    PanelManager.instance.ActivatePanel("UNCGUI");
    // Only a fresh start sends the start analytics events and onGameStart; resuming after a
    // suspend raises onReturnFromMinigame instead.
    if (!this.isStarted)
    {
      this.isStarted = true;
      foreach (FlurryEventBase flurryEvent in this.onGameStartFlurryEvents)
        flurryEvent.DoFlurryEvent();
      if (UNCGame.onGameStart != null)
        UNCGame.onGameStart();
      else
        Debug.Log("No game start");
    }
    else if (UNCGame.onReturnFromMinigame != null)
      UNCGame.onReturnFromMinigame();
    else
      Debug.Log("No returnFromMinigame");
  }

  private IEnumerator SuspendGameRoutine()
  {
    // isStarted is left set, so the next StartGame counts as a return from a minigame.
    this.gameObject.SetActive(false);
    if (UNCGame.onSuspendGame != null)
      UNCGame.onSuspendGame();
    else
      Debug.Log("No suspend");
    if (UNCGame.onDeactivateGame != null)
      UNCGame.onDeactivateGame();
    else
      Debug.Log("No deactivate");
    yield return null;
    // Deinitialize runs a frame after the suspend and deactivate events.
    this.Deinitialize();
  }

  private IEnumerator StopGameRoutine()
  {
    // Clearing this makes the next StartGame a fresh start.
    this.isStarted = false;
    yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
    if (UNCGame.onDeactivateGame != null)
      UNCGame.onDeactivateGame();
    else
      Debug.Log("No deactivate");
    foreach (FlurryEventBase flurryEvent in this.onGameEndFlurryEvents)
      flurryEvent.DoFlurryEvent();
    if (UNCGame.onGameEnd != null)
      UNCGame.onGameEnd();
    else
      Debug.Log("No game end");
    yield return null;
    this.Deinitialize();
    this.gameObject.SetActive(false);
  }

  private IEnumerator AbortGameRoutine()
  {
    this.isStarted = false;
    // Skips the fade when the fade panel is already showing.
    if (PanelManager.instance.currentPanel != "UNCFadeOut")
      yield return PanelManager.instance.ActivatePanel("UNCFadeOut");
    if (UNCGame.onDeactivateGame != null)
      UNCGame.onDeactivateGame();
    else
      Debug.Log("No deactivate");
    foreach (FlurryEventBase flurryEvent in this.onGameEndFlurryEvents)
      flurryEvent.DoFlurryEvent();
    // Unlike a normal stop, an abort also resets the player and raises onGameAbort before
    // onGameEnd.
    if (UNCGame.onPlayerReset != null)
      UNCGame.onPlayerReset();
    else
      Debug.Log("No player reset");
    if (UNCGame.onGameAbort != null)
      UNCGame.onGameAbort();
    else
      Debug.Log("No game abort");
    if (UNCGame.onGameEnd != null)
      UNCGame.onGameEnd();
    else
      Debug.Log("No game end");
    yield return null;
    this.Deinitialize();
    this.gameObject.SetActive(false);
  }

  private IEnumerator ResetPlayerRoutine()
  {
    yield return null;
  }

  private float PlayCountdownAnimation()
  {
    foreach (Animation countdownTransitionAnimation in this.countdownTransitionAnimations)
      countdownTransitionAnimation.Play(this.countdownAnimationName);
    return this.countdownTransitionLength;
  }

  private void Initialize()
  {
    // Repeated calls do nothing until Deinitialize clears the flag.
    if (this.isInitialized)
      return;
    this.isInitialized = true;
    if (UNCGame.onInitialize == null)
      return;
    UNCGame.onInitialize();
  }

  private void Deinitialize()
  {
    if (!this.isInitialized)
      return;
    this.isInitialized = false;
    if (UNCGame.onDeinitialize == null)
      return;
    UNCGame.onDeinitialize();
  }

  /// <summary>
  /// Parameterless signature shared by every lifecycle event above.
  /// </summary>
  public delegate void GameStateHandler();
}
