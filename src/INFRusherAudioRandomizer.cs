/*
 * Plays a rusher's sounds at random intervals while its pooled object is in use. It picks idle,
 * rushing or struggling sounds from the rusher's grab state and isRushing. After each sound it
 * waits for the value returned by Play plus a random gap between minDelay and maxDelay.
 */
using UnityEngine;

public class INFRusherAudioRandomizer : MonoBehaviour {
    [SerializeField]
    private INFPoolRusher poolRusher;
    [SerializeField]
    private INFEnemyRusher rusher;
    [SerializeField]
    private BaseSFX idleSFX;
    [SerializeField]
    private BaseSFX rushingSFX;
    [SerializeField]
    private BaseSFX strugglingSFX;
    [SerializeField]
    private float minDelay = 0.25f;
    [SerializeField]
    private float maxDelay = 1.0f;

    private enum RusherState : int {
        Idle,
        Rushing,
        Struggling
    }

    private bool isActive;
    private float currentDelay = 0;

	// Use this for initialization
	void Awake () {
        INFGame.onActivateGame += Activate;
	}

	void OnDestroy () {
        INFGame.onActivateGame -= Activate;
	}

    private void Activate() {
        // Each game activation starts with a random delay in the same range.
        currentDelay = Random.Range(minDelay, maxDelay);
    }

    void Update() {
        if (!poolRusher.inUse) {
            return;     
        }

        currentDelay -= Time.deltaTime;
        if (currentDelay <= 0) {
            // Any overshoot is dropped before the next delay is built. Example: a Play result of
            // 1.2 and a gap of 0.5 give 1.7 seconds until the next sound.
            currentDelay = 0;
            switch (CalculateState()) {
                case RusherState.Idle:
                    currentDelay += idleSFX.Play();
                    break;
                case RusherState.Rushing:
                    currentDelay += rushingSFX.Play();
                    break;
                case RusherState.Struggling:
                    currentDelay += strugglingSFX.Play();
                    break;
            }

            currentDelay += Random.Range(minDelay, maxDelay);
        }
    }

    private RusherState CalculateState() {
        // Held, pulled or thrown takes precedence over rushing, which takes precedence over idle.
        INFGrabbable.State state = rusher.ReturnState();
        if (state == INFGrabbable.State.held || state == INFGrabbable.State.pulled || state == INFGrabbable.State.thrown) {
            return RusherState.Struggling;
        } else if (rusher.isRushing) {
            return RusherState.Rushing;
        } else {
            return RusherState.Idle;
        }
    }
}
