/*
 * Runs one minigame session as a chain of coroutines. The intro switches to the intro camera,
 * shows face 1 on the face material for faceTime seconds, and plays the intro animation with a
 * timed list of sounds. It then switches back to the in-game camera, raises the activate and start
 * events, shows the game panel and tutorial, and starts a timer that returns to LBPKGameManager
 * after timeLimit seconds. StopGame cross-fades into the outro animation with its own sound list
 * before a fast fade, while AbortGame fades straight out; both then hide the object, raise the
 * deactivate and end events and Deinitialize, with isInitialized keeping the initialize and
 * deinitialize events paired.
 */
using UnityEngine;
using System.Collections;

public class LBPKCZ2Game : GameBase {
    [System.Serializable]
    public class AnimationInfo
    {
        public Animation animationNode;
        public string animationName;
    }

    [System.Serializable]
    public class AudioInfo
    {
        public string audioID;
        /// <summary>
        /// Seconds to wait after the previous entry's sound, not from the start of the list.
        /// </summary>
        public float delay;
    }

    public string gamePlayedPlayerPrefsID = "LBPKCZ2_Played";
	public float timeLimit = 10.0f;
    [SerializeField]
    private string tutorialID;

    public float faceTime = 5.0f;
    /// <summary>
    /// Index 0 is the intro clip and index 1 the outro clip; both are indexed directly.
    /// </summary>
    public AnimationInfo[] animInfo;
    public CheckBoolsAchievement[] hasPlayedAchievements;
    public AudioInfo[] introAudioInfo;
    public AudioInfo[] outroAudioInfo;
    public Camera ingameCamera;
    public Camera introCamera;
    public Renderer faceRenderer;
    /// <summary>
    /// Material slot of faceRenderer whose texture offset selects the face.
    /// </summary>
    public int faceMaterialIndex = 1;

    /// <summary>
    /// One texture offset per face ID; face 0 is the face SetFaceResetDelay restores.
    /// </summary>
    public Vector2[] faceOffsets;

    public float fadeOutFastOffset = 0.25f;

    public delegate void GameStateHandler();
    public static event GameStateHandler onGameStart;
    public static event GameStateHandler onGameEnd;
    public static event GameStateHandler onInitialize;
    public static event GameStateHandler onDeinitialize;
    public static event GameStateHandler onActivateGame;
    public static event GameStateHandler onDeactivateGame;

    [SerializeField]
    private FlurryEventBase[] onGameStartFlurryEvents;
    [SerializeField]
    private FlurryEventBase[] onGameEndFlurryEvents;

    private bool isInitialized;

    /// <summary>
    /// Routines are hosted on the caller's behaviour, so they keep running after this GameObject is
    /// deactivated; variant is ignored.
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
        // The intro camera is used until the intro wait ends, when the cameras swap back.
        ingameCamera.enabled = false;
        introCamera.enabled = true;

        gameObject.SetActive(true);
		
        yield return null;

        foreach (FlurryEventBase flurryEvent in onGameStartFlurryEvents) {
            flurryEvent.DoFlurryEvent();
        }

        Initialize();

        PanelManager.instance.ActivatePanel(string.Empty);
		// Face 1 shows now and returns to face 0 after faceTime seconds, 5 by default.
		SetFace(1, faceTime);
        animInfo[0].animationNode.Play(animInfo[0].animationName);
        PlayerPrefs.SetInt(gamePlayedPlayerPrefsID, 1);
        yield return null;

        foreach (CheckBoolsAchievement achievement in hasPlayedAchievements) {
            achievement.CheckBools();
        }

        // The sounds run on their own coroutine in parallel with the intro wait below.
        StartCoroutine(AudioTimelineRoutine(introAudioInfo));

		// Subtracts fadeOutFastOffset, so the camera swap and game start come that much before the
		// intro clip ends.
		yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(animInfo[0].animationNode[animInfo[0].animationName].length - fadeOutFastOffset, this);

        animInfo[0].animationNode.Stop(animInfo[0].animationName);
        ingameCamera.enabled = true;
        introCamera.enabled = false;

        if (onActivateGame != null) {
            onActivateGame();
        }

        if (onGameStart != null) {
            onGameStart();
        }

        PanelManager.instance.ActivatePanel("LBPKCZ2GUI");
        TutorialPanelManager.instance.PlayTutorial(tutorialID);

        // The timer runs on this component and ends if this GameObject is deactivated before it
        // finishes.
        StartCoroutine(GameRoutine());

    }

    private IEnumerator SuspendGameRoutine() {
        yield return null;
        Debug.LogError("MINIGAMES SHOULD NEVER BE SUSPENDED!");
    }

    private IEnumerator StopGameRoutine() {
        // CrossFade blends from whatever is playing into the outro, unlike the hard Play used for
        // the intro.
        animInfo[1].animationNode.CrossFade(animInfo[1].animationName);

        yield return null;

        StartCoroutine(AudioTimelineRoutine(outroAudioInfo));

        // Waits the full outro length here, with no offset.
        yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(animInfo[1].animationNode[animInfo[1].animationName].length, this);
        animInfo[1].animationNode.Stop(animInfo[1].animationName);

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

        // Deinitialize runs one frame after onGameEnd.
        yield return null;
        Deinitialize();
    }

    private IEnumerator AbortGameRoutine() {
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

    private IEnumerator ResetPlayerRoutine() {
        yield return null;
    }

    private IEnumerator GameRoutine() {
        float elapsedTime = 0.0f;
        // Accumulates scaled frame time: timeLimit 10 at 60 fps ends after about 600 frames.
        while (elapsedTime < timeLimit) {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        LBPKGameManager.instance.ReturnFromMinigame(this);
    }

    private IEnumerator AudioTimelineRoutine(AudioInfo[] audioInfo) {
        for (int i = 0; i < audioInfo.Length; ++i) {
            // WaitForSeconds uses scaled time, unlike the animation waits; with delays 0.5 and 1.0
            // the sounds play at 0.5 s and 1.5 s.
            yield return new WaitForSeconds(audioInfo[i].delay);
            AudioManager.instance.Play(audioInfo[i].audioID);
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
	
	/// <summary>
	/// Renderer.materials gives this renderer's own material instances, so the offset change
	/// affects only this renderer. A pending reset is not cancelled by a new call, so it can
	/// restore face 0 before the newer delay ends.
	/// </summary>
	public void SetFace(int faceID, float resetTime) {
		faceRenderer.materials[faceMaterialIndex].mainTextureOffset = faceOffsets[faceID];
		
		if (resetTime > 0 && faceID > 0) {
			// Started by method name, with resetTime as its single argument.
			StartCoroutine("SetFaceResetDelay", resetTime);
		}
	}
	
	private IEnumerator SetFaceResetDelay(float resetTime) {
		yield return new WaitForSeconds(resetTime);
		// A resetTime of 0 keeps the reset from scheduling another reset.
		SetFace(0, 0);
	}
}
