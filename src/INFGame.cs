/*
 * Drives the main game as a GameBase and a static singleton; each public lifecycle method starts a
 * routine on the caller and returns its Coroutine. isStarted separates a first start from a resume
 * after SuspendGame. A first start fades out, raises onActivateGame, waits a second, raises
 * onGameStart and shows the GUI; a resume reactivates the object and raises only onActivateGame.
 * Listeners add their activation handlers on onInitialize, so routines initialize before raising
 * onActivateGame and deinitialize after onDeactivateGame. Stopping or aborting clears isStarted,
 * so the next start is a full one.
 */
using UnityEngine;
using System.Collections;

public class INFGame : GameBase {

    public static event GameStateHandler onGameStart;
    public static event GameStateHandler onGameEnd;
    public static event GameStateHandler onPlayerReset;

    public static event GameStateHandler onInitialize;
    public static event GameStateHandler onDeinitialize;

    public static event GameStateHandler onActivateGame;
    public static event GameStateHandler onReturnFromSackBoy;
    public static event GameStateHandler onDeactivateGame;

    public static INFGame instance;

    /// <summary>
    /// A newer instance destroys the previous INFGame component (not its GameObject) and takes its
    /// place.
    /// </summary>
    private void Awake() {
        if(instance) {
            DestroyImmediate(instance);
        }
        instance = this;
    }

    private bool isStarted;
    private bool isInitialized;

    private float countdownTransitionLength;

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

    /// <summary>
    /// Called by INFCZ2Game's stop routine; with no listeners it only logs.
    /// </summary>
    public void ReturnFromSackBoy() {
        if (onReturnFromSackBoy != null) {
            onReturnFromSackBoy();
        } else {
            Debug.Log("No ReturnFromSackBoy");
        }
    }

    private IEnumerator StartGameRoutine() {
        
        if(!this.isStarted) {
            this.isStarted = true;
            
            yield return PanelManager.instance.ActivatePanel("INFFadeOut");
            
            this.gameObject.SetActive(true);
            
            yield return null;
            
            this.Initialize();
            
            yield return null;
            if (onActivateGame != null) {
                onActivateGame();
            } else {
                Debug.Log("No activate");
            }
            
            yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(1f, this);

            if (onGameStart != null) {
                onGameStart();
            } else {
                Debug.Log("No game start");
            }

            PanelManager.instance.ActivatePanel("INFGUI");
        } else {
            this.gameObject.SetActive(true);

            yield return null;

            this.Initialize();

            yield return null;
            
            PanelManager.instance.ActivatePanel("INFGUI");
            if (onActivateGame != null) {
                onActivateGame();
            } else {
                Debug.Log("No activate");
            }
        }
    }

    private IEnumerator SuspendGameRoutine() {
        // Suspending hides the object and deinitializes, so listeners drop their handlers and the
        // next StartGame adds them again. isStarted stays true, so that next start is a resume.
        this.gameObject.SetActive(false);

        if(onDeactivateGame != null) {
            onDeactivateGame();
        } else {
            Debug.Log("No deactivate");
        }
        
        yield return null;

        this.Deinitialize();
    }

    private IEnumerator StopGameRoutine() {
        // Cleared first so that a later StartGame runs the full first-start sequence. Unlike
        // suspend, stop leaves this object active.
        this.isStarted = false;
        
        yield return PanelManager.instance.ActivatePanel("INFFadeOut");
        
        if(onDeactivateGame != null) {
            onDeactivateGame();
        } else {
            Debug.Log("No deactivate");
        }
        if(onGameEnd != null) {
            onGameEnd();
        } else {
            Debug.Log("No game end");
        }

        yield return null;

        this.Deinitialize();
    }

    private IEnumerator AbortGameRoutine() {
        this.isStarted = false;
        
        // The fade is skipped when that panel is already current, as it is after INFGameManager's
        // restart and quit routines, which fade out before aborting.
        if(PanelManager.instance.currentPanel != "INFFadeOut") {
            yield return PanelManager.instance.ActivatePanel("INFFadeOut");
        }

        // A game suspended for a bonus game was deinitialized; initializing it again lets its
        // listeners hear the end.
        this.Initialize();
        
        if(onDeactivateGame != null) {
            onDeactivateGame();
        } else {
            Debug.Log("No deactivate");
        }
        if(onGameEnd != null) {
            onGameEnd();
        } else {
            Debug.Log("No game end");
        }

        yield return null;

        this.Deinitialize();
    }

    private IEnumerator ResetPlayerRoutine() {
        // The reset event fires at once, before the single frame wait.
        if(onPlayerReset != null) {
            onPlayerReset();
        }
        yield return null;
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

    /// <summary>
    /// The body is empty, so calling this method has no effect.
    /// </summary>
    public void LBPCZMoveStart() {}

    public delegate void GameStateHandler();
}
