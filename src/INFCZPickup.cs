/*
 * A billboard pickup for the CZ1 game. While the game is active, it turns each LateUpdate to face
 * a camera found by cameraName. PickUp adds one combo point at its position and returns it to its
 * pool, and game end returns it through Remove. Both paths go through INFCZPoolPickUp.Deposit,
 * which calls MyReset back on this component.
 */
using UnityEngine;

public class INFCZPickup : MonoBehaviour {
	INFCZPoolPickUp mPoolLink;
	bool mActive = false;

    [SerializeField] string cameraName = string.Empty;
    Transform useCamera;

	void Awake() {
		INFCZ1Game.onInitialize += Initialize;
		INFCZ1Game.onDeinitialize += Deinitialize;
	}

	void OnDestroy() {
		INFCZ1Game.onInitialize -= Initialize;
		INFCZ1Game.onDeinitialize -= Deinitialize;
		Deinitialize();
	}

	private void Initialize() {
		INFCZ1Game.onActivateGame += Activate;
		INFCZ1Game.onDeactivateGame += Deactivate;

		INFCZ1Game.onGameEnd += Remove;
	}

	private void Deinitialize() {
		INFCZ1Game.onActivateGame -= Activate;
		INFCZ1Game.onDeactivateGame -= Deactivate;

		INFCZ1Game.onGameEnd -= Remove;
	}

	private void Activate() {
		mActive = true;
	}

	private void Deactivate() {
		mActive = false;
	}

    void LateUpdate() {
        if (!mActive) {
            return;
        }

        if (!useCamera) {
            // Found by name on the first active LateUpdate and cached afterwards.
            useCamera = GameObject.Find(cameraName).transform;
        }
        // Using its own up as the hint keeps the pickup's current roll while it turns.
        transform.LookAt(useCamera.position, transform.up);
    }

	public void PickUp(){
		// Pickups score only while the game is active; Remove has no such gate.
		if (!mActive) {
			return;
		}

        INFScoreManager.instance.AddScoreCombo(1, transform.position);
		
		if (!mPoolLink) {
			mPoolLink = GetComponent<INFCZPoolPickUp>();
		}
		mPoolLink.Deposit(false);
	}

	public void Remove() {
		if (!mPoolLink) {
			mPoolLink = GetComponent<INFCZPoolPickUp>();
		}
		mPoolLink.Deposit(false);
	}

	public void MyReset() {
	}
}
