/*
 * Base for pooled level objects. An object counts as present when isEnabled is true and its
 * collider and renderers are on; it is hidden by switching those off rather than by deactivating
 * the GameObject, so its scripts and coroutines keep running. It also tracks whether the game has
 * ended through LBPKGame's static start and end events.
 */
using UnityEngine;

public class LBPKDynamicObjectBase : MonoBehaviour {
    public Collider pickupCollider;
    public Renderer[] renderers;

    public bool isEnabled { get; private set; }

    protected bool gameOver;

	private void Awake() {
        isEnabled = false;

        // Subscribed in Awake and removed in OnDestroy, so hidden pooled instances still follow
        // game start and end.
        LBPKGame.onGameStart += GameStart;
        LBPKGame.onGameEnd += GameEnd;
    }

    private void OnDestroy() {
        LBPKGame.onGameStart -= GameStart;
        LBPKGame.onGameEnd -= GameEnd;
    }

    private void GameStart() {
        gameOver = false;
    }

    private void GameEnd() {
        gameOver = true;
    }

    public virtual void PickedUp() {
        DeactivatePickup();
    }

    public virtual void PickedUp(Collider other) {
        PickedUp();
    }

    public virtual void ActivatePickup(Vector3 targetPosition, Quaternion targetRotation) {
        transform.position = targetPosition;
        transform.rotation = targetRotation;

        // Calls the virtual overload, so subclass overrides also run when a position is given.
        ActivatePickup();
    }

    public virtual void ActivatePickup() {
        isEnabled = true;

        if (pickupCollider != null) {
            pickupCollider.enabled = true;
        }

        foreach (Renderer pickupRenderer in renderers) {
            pickupRenderer.enabled = true;
        }
    }

    public void DeactivatePickup() {
        isEnabled = false;

        if (pickupCollider != null) {
            pickupCollider.enabled = false;
        }

        foreach (Renderer pickupRenderer in renderers) {
            pickupRenderer.enabled = false;
        }
    }
}
