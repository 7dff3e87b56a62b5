/*
 * Drives the minigame's play loop: setup resets player, camera, coin tracker, platforms and coins,
 * then CZ2Routine plays the intro and ticks player, platforms and camera once per frame. Each time
 * the player controller reports reaching the ground, the nearest platform decides the outcome.
 * Inside its radius the player bounces and every other platform loses a layer; outside it the loop
 * ends and the player falls through the fade-out. Activation, pause and game-end handlers are
 * attached between UNCCZ2's onInitialize and onDeinitialize.
 */
using System.Collections;
using UnityEngine;

public class UNCCZ2LogicManager : MonoBehaviour {

    [SerializeField]
    private Transform gameMicSet;
    
    [SerializeField]
    private float fadeOutTime;

    [SerializeField]
    private float intro1CutEarly;
    [SerializeField]
    private float intro2CutEarly;
    
    [SerializeField]
    private float splashDelay;
    [SerializeField]
    private float splashDuration;
    
    [SerializeField]
    private Animation clankIntroAnimation;
    [SerializeField]
    private string clankIntroName;
    [SerializeField]
    private Animation drakeClankAnimation;
    [SerializeField]
    private string introName;
    [SerializeField]
    private string fallName;

    [SerializeField]
    private string tutorialID;

    [SerializeField]
    private IncrementalAchievement bounceAchievement;

    [SerializeField]
    private UNCGamePickUpTrackerPart tracker;

    [SerializeField]
    private int bounces;
    
    [SerializeField]
    private UNCCZ2PlayerController playerController;
    [SerializeField]
    private UNCCZ2CameraController cameraController;
    [SerializeField]
    private UNCCZ2Platform[] platforms;
    [SerializeField]
    private UNCPickUpCoin[] coins;

	/// <summary>
	/// The play loop advances only while mActive is true and mPaused is false.
	/// </summary>
	private bool mActive = false;
	private bool mPaused = false;

    private void Awake() {
	    UNCCZ2.onInitialize += Initialize;
	    UNCCZ2.onDeinitialize += Deinitialize;
    }

    private void OnDestroy() {
	    UNCCZ2.onInitialize -= Initialize;
	    UNCCZ2.onDeinitialize -= Deinitialize;
	    // Removing a handler that was never added is a no-op, so this holds even if Initialize
	    // never ran.
	    Deinitialize();
    }

    private void Initialize() {
	    UNCCZ2.onActivateGame += Activate;
	    UNCCZ2.onDeactivateGame += Deactivate;
		UNCCZ2.onGameEnd += GameEnd;
		UNCGameManager.onPause += Pause;
		UNCGameManager.onUnpause += Unpause;
    }

    private void Deinitialize() {
		UNCCZ2.onActivateGame -= Activate;
		UNCCZ2.onDeactivateGame -= Deactivate;
		UNCCZ2.onGameEnd -= GameEnd;
		UNCGameManager.onPause -= Pause;
		UNCGameManager.onUnpause -= Unpause;

	}
		
	private void Activate() {
		mActive = true;
	}

	private void Deactivate() {
		mActive = false;
	}

	private void GameEnd() {
		foreach (var coin in coins) {
			coin.Hide();
		}
	}

	private void Pause() {
		mPaused = true;
	}
	private void Unpause() {
		mPaused = false;
	}
    
    [ContextMenu("Find Coins")]
    private void FindCoins() {
        coins = GetComponentsInChildren<UNCPickUpCoin>();
    }

    public void SetupMinigame() {
	    playerController.ResetPlayer();
	    cameraController.ResetCamera();
	    tracker.ResetCounter();
	    foreach (UNCCZ2Platform platform in platforms) {
		    platform.ResetPlatform();
	    }

	    foreach (var coin in coins) {
		    // After setup each coin reports only to this tracker, replacing whatever listeners it
		    // had.
		    coin.reportTo.Clear();
		    coin.reportTo.Add(tracker);
		    coin.Show();
	    }
    }
    
    public Coroutine CZ2Logic() {
        return StartCoroutine(CZ2Routine());
    }
    
    public IEnumerator CZ2Routine() {
	    
	    bounceAchievement.ResetCounter();
	    clankIntroAnimation.Play(clankIntroName);
	    // The fall starts intro1CutEarly seconds before the intro clip would end.
	    yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(clankIntroAnimation[clankIntroName].length - intro1CutEarly, this);
	    drakeClankAnimation.CrossFade(fallName);
	    
	    cameraController.ActivateGameCamera();
	    
	    
	    UNCGameManager.instance.SetMic(gameMicSet);
	    
	    TutorialPanelManager.instance.PlayTutorial(tutorialID);
	    PanelManager.instance.ActivatePanel("UNCCZ2GUI");
	    
	    bool continuePlaying = true;
		
		InputManager.instance.ResetReference();
	    
	    while (continuePlaying) {
			while (!mActive || mPaused) {
				yield return null;
			}

			// True means the player reached height 0 this frame; the landing is tested against the
			// platform nearest in world space.
			if (playerController.TickPlayer()) {
				// -1 marks that nothing has been measured yet; platforms must be non-empty, since
				// closestPlatform is dereferenced after the loop.
				float closestDistance = -1f;
				UNCCZ2Platform closestPlatform = null;
				foreach (UNCCZ2Platform platform in platforms) {
					float currentDistance = Vector3.Distance(playerController.transform.position, platform.transform.position);
					if (closestDistance == -1 || currentDistance < closestDistance) {
						closestDistance = currentDistance;
						closestPlatform = platform;
					}
				}

				// A used platform reports radius -1, and a distance is never negative, so landing
				// on it always ends the game.
				if (closestDistance <= closestPlatform.GetRadius()) {
					bounceAchievement.IncrementAchievementCounter(1);
					playerController.BouncePlayer();
					closestPlatform.Bounce();
					foreach (UNCCZ2Platform platform in platforms) {
						if (platform != closestPlatform) {
							// Each bounce strips one layer from every other platform, shrinking
							// their landing radii.
							platform.DropLayer();
						}
					}
				}
				else {
					continuePlaying = false;
				}
			}
	    
			foreach (UNCCZ2Platform platform in platforms) {
				platform.TickPlatform();
			}
		
			cameraController.TickCamera();
		    yield return null;
	    }
	    
	    UNCScoreManager.instance.BreakCombo();

	    PanelManager.instance.ActivatePanel("UNCFadeOut");
	    
	    // After a miss the player keeps falling for fadeOutTime seconds under the fade-out panel;
	    // then the routine ends and UNCCZ2 returns from the minigame.
	    float timer = fadeOutTime;
	    while (timer > 0) {
			playerController.Fall();
		    timer -= Time.deltaTime;
		    yield return null;
	    }
	    
    }
}
