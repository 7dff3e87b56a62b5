/*
 * Moves the player character: vertical motion comes from a gravity model with bounce, hover and
 * fall states, horizontal motion from analog input each tick. The logic manager calls ResetPlayer
 * at setup, TickPlayer every frame, BouncePlayer after a good landing and Fall during the
 * fade-out. TickPlayer returns true only on a frame the player reaches height 0, the cue to test
 * for a platform.
 */
using UnityEngine;

public class UNCCZ2PlayerController : MonoBehaviour {

    private enum State {
        bouncing, falling, floating
    }
    
    [SerializeField]
    private float maxHeight = 200;
    
    [SerializeField]
    private float gravityStrength = 1f;
    [SerializeField]
    private float maxJumpVelocity = 1f;
    [SerializeField]
    private float maxFallVelocity = 1f;

    [SerializeField]
    private float artRotationSpeed = 8f;
    
    [SerializeField]
    private float speedModX = 4f;
    [SerializeField]
    private float speedModZ = 3f;

    [SerializeField]
    private float speedTiltAmplification;

    [SerializeField]
    private Animation drakeClankAnimation;
    [SerializeField]
    private string bounceName;
    [SerializeField]
    private string hoverName;
    [SerializeField]
    private string fallName;
    [SerializeField]
    private string riseName;
    
    
    [SerializeField]
    private Transform artRoot;
    
    [SerializeField] private float floatTime;
    private float floatTimer;
    
    private float jumpStrength;

    private State state;

    private bool isActive;
    
    private float currentYVelocity;
    
    private void Awake() {
        // Launch speed that reaches maxHeight from height 0 under constant gravity, sqrt(2gh);
        // gravityStrength 1 and maxHeight 200 give sqrt(400) = 20.
        jumpStrength = Mathf.Sqrt(2 * gravityStrength * maxHeight);
        
        
        UNCCZ2.onInitialize += Initialize;
        UNCCZ2.onDeinitialize += Deinitialize;
    }

    private void OnDestroy() {
        UNCCZ2.onInitialize -= Initialize;
        UNCCZ2.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    void Initialize() {
        UNCCZ2.onActivateGame += Activate;
        UNCCZ2.onDeactivateGame += Deactivate;
        
        transform.localPosition = Vector3.up * maxHeight;
        transform.rotation = Quaternion.identity;
        currentYVelocity = 0;
    }
    
    void Deinitialize() {
        UNCCZ2.onActivateGame -= Activate;
        UNCCZ2.onDeactivateGame -= Deactivate;
    }
    
    void Activate() {
        isActive = true;
    }

    void Deactivate() {
        isActive = false;
    }

    public void ResetPlayer() {
        Vector3 startPosition = Vector3.zero;
        startPosition.y = maxHeight;
        artRoot.localEulerAngles = Vector3.zero;
        transform.localPosition = startPosition;
        state = State.falling;
    }

    public bool TickPlayer() {

        
        
        if (!isActive)
            return false;
        
        // Hovers at the apex: velocity is held at 0 for floatTime seconds before falling.
        if (state == State.floating) {
            currentYVelocity = 0;
            floatTimer += Time.deltaTime;
            if (floatTimer > floatTime) {
                state = State.falling;
                drakeClankAnimation.CrossFade(fallName);
                UNCGameAudioManager.instance.sfxCZ2ClankHelicopter.Stop();
            }
        }
        else {
            currentYVelocity -= gravityStrength * Time.deltaTime;
            // maxFallVelocity is the lower bound on velocity, so a negative value caps fall speed;
            // a positive one keeps the player from ever descending.
            if (currentYVelocity < maxFallVelocity) {
                currentYVelocity = maxFallVelocity;
            }
            else if (currentYVelocity > maxJumpVelocity) {
                // Replaced by the speed that just reaches maxHeight from here; e.g. g 1, maxHeight
                // 200, y 150 give sqrt(100) = 10. Height is clamped to maxHeight each tick, so the
                // root stays non-negative.
                currentYVelocity = Mathf.Sqrt(2 * gravityStrength * (maxHeight - transform.localPosition.y));
            }
            // Passing a bounce's apex switches to hovering instead of falling.
            if (state == State.bouncing && currentYVelocity < 0) {
                state = State.floating;
                UNCGameAudioManager.instance.sfxCZ2ClankHelicopter.Play();
                drakeClankAnimation.CrossFade(hoverName);
                floatTimer = 0;
                currentYVelocity = 0;
            }
        }

        Vector3 movePos = Vector3.zero;

        float inputX = InputManager.instance.horizontalInputNoDeadzone;
        float inputY = InputManager.instance.verticalInputNoDeadzone;

        // Squared input keeps its sign, giving finer control near the centre; e.g. inputX -0.5
        // with speedModX 4 moves at -1 per second.
        movePos.x = inputX * inputX * speedModX * (inputX < 0 ? -1:1);
        movePos.z = inputY * inputY * speedModZ * (inputY < 0 ? -1:1);

        float magSpeed = movePos.magnitude;

        // Skipped at zero input, where LookRotation has no direction to face.
        if (movePos != Vector3.zero) {
            artRoot.rotation = Quaternion.Lerp(artRoot.rotation, Quaternion.LookRotation(movePos, Vector3.up), Time.deltaTime * artRotationSpeed);
        }

        Vector3 artAngles = artRoot.localEulerAngles;
        artAngles.x = magSpeed * speedTiltAmplification;
        artRoot.localEulerAngles = artAngles;

        movePos.y = currentYVelocity;

        // Applied in world space, while the clamps below use local position.
        transform.position += movePos * Time.deltaTime;

        if (transform.localPosition.y > maxHeight) {
            Vector3 clampedPosition = transform.localPosition;
            clampedPosition.y = maxHeight;
            transform.localPosition = clampedPosition;
        }
        else if (transform.localPosition.y <= 0) {
            Vector3 clampedPosition = transform.localPosition;
            clampedPosition.y = 0;
            transform.localPosition = clampedPosition;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Vertical-only gravity with no ground clamp, so the player drops below 0.
    /// </summary>
    public void Fall() {
        
        currentYVelocity -= gravityStrength * Time.deltaTime;
        if (currentYVelocity < maxFallVelocity) {
            currentYVelocity = maxFallVelocity;
        }

        Vector3 movePos = Vector3.zero;

        movePos.y = currentYVelocity;

        transform.position += movePos * Time.deltaTime;
    }
    
    public void BouncePlayer() {
        currentYVelocity = jumpStrength;
        state = State.bouncing;
        drakeClankAnimation.CrossFade(bounceName);
        drakeClankAnimation.CrossFadeQueued(riseName);
    }
}
