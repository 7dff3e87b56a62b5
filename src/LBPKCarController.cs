/*
 * Drives a kart through a CharacterController. Each Update reads horizontal input and, while the
 * kart is active and alive, runs movement and then power-slide handling. LateUpdate then tilts the
 * kart mesh to the ground normal, or pitches it by vertical speed while airborne. Movement builds
 * forward speed from acceleration and drag, and gets vertical speed from CalculateGrounded, while
 * CheckDestination looks ahead for edges. Slides start and end from buttons 1 and 3, charge while
 * grounded, and boost on release once charged. LBPKGame lifecycle events subscribe the input
 * handlers and reset state, and static events report slide, jump, air and boost changes to
 * listeners.
 */
using UnityEngine;
using System.Collections;

public class LBPKCarController : MonoBehaviour
{
    /// <summary>
    /// Layers that the ground sphere cast and all raycasts test; any other collider is not treated
    /// as ground.
    /// </summary>
    [SerializeField]
    private LayerMask wheelLayerMask;
    [SerializeField]
    private Transform kartMesh;
    /// <summary>
    /// Speed added per second while grounded and not game over, before drag is applied.
    /// </summary>
    [SerializeField]
    private float acceleration = 1f;
    /// <summary>
    /// Fraction of speed kept per second: speed is multiplied by groundDrag^deltaTime each frame,
    /// so 0.9 keeps 90% after one second whatever the frame rate.
    /// </summary>
    [SerializeField]
    private float groundDrag = 0.9f;
    [SerializeField]
    private float turnRate = 2f;
    /// <summary>
    /// Below this absolute speed, turning scales linearly with speed, so a stopped kart does not
    /// turn.
    /// </summary>
    [SerializeField]
    private float turnRateVelocityThreshold = 10f;
    [SerializeField]
    private float wheelRaycastLength = 1f;
    /// <summary>
    /// Height above the kart that the CheckDestination look-ahead starts from.
    /// </summary>
    [SerializeField]
    private float wheelRaycastYPredictionOffset = 1f;
    [SerializeField]
    private float kartMeshAirRotationSpeed = 1f;
    [SerializeField]
    private float kartMeshAirRotationSensitivity = 0.04f;
    [SerializeField]
    private float kartMeshGroundRotationSpeed = 5f;
    /// <summary>
    /// Maps slide input, remapped to 0..1, to a fraction of powerSlideMaxTurnRate.
    /// </summary>
    [SerializeField]
    private AnimationCurve powerSlideCurve;
    [SerializeField]
    private ParticleSystem[] powerSlideParticleSystems;
    [SerializeField]
    private float powerSlideMaxTurnRate = 10f;
    /// <summary>
    /// Seconds of grounded sliding that must be exceeded before a release grants a boost.
    /// </summary>
    [SerializeField]
    private float powerSlideBoostChargeTime = 1f;
    /// <summary>
    /// Multiplier passed to Boost, whose result is then clamped between powerSlideBoostMinSpeed and
    /// 100.
    /// </summary>
    [SerializeField]
    private float powerSlideBoostFactor = 100f;
    [SerializeField]
    private float powerSlideBoostMinSpeed = 15f;
    /// <summary>
    /// Dead zone on horizontal input when a slide direction is picked from input.
    /// </summary>
    [SerializeField]
    private float powerSlideSensitivity;
    [SerializeField]
    private ParticleSystem[] powerSlideBoostParticleSystem;
    /// <summary>
    /// Reparented in Awake to the kart's parent, then copied to powerSlideBoostTrailParent's pose
    /// on each frame a boost is charged.
    /// </summary>
    [SerializeField]
    private Transform powerSlideBoostTrailRoot;
    [SerializeField]
    private Transform powerSlideBoostTrailParent;
    [SerializeField]
    private float airControlForce = 25f;
    /// <summary>
    /// Rate at which airControlVelocity eases toward input times airControlForce.
    /// </summary>
    [SerializeField]
    private float airControlSensitivity = 6f;
    /// <summary>
    /// Used two ways: as a constant downward speed while grounded, and as a per-second acceleration
    /// in the air.
    /// </summary>
    [SerializeField]
    private float gravity = 5f;
    [SerializeField]
    private float jumpForce = 6f;
    /// <summary>
    /// HandleTurnRateModification ignores modifiers whose absolute value is below this.
    /// </summary>
    [SerializeField]
    private float avoidanceThreshold = 10f;
    /// <summary>
    /// Seconds over which a turn-rate modifier decays to zero.
    /// </summary>
    [SerializeField]
    private float avoidanceTime = 0.25f;
    [SerializeField]
    private LBPKCameraController cameraController;
    /// <summary>
    /// Kept facing the kart's flattened forward while grounded; its right axis is the direction of
    /// air control.
    /// </summary>
    [SerializeField]
    private Transform referenceTransform;
    [SerializeField]
    private string driftBoostChargedAudioID = "Drift";
    [SerializeField]
    private string driftLoopAudioID = "DriftLoop";
    [SerializeField]
    private string boostDriftAudioID = "Boost";
    [SerializeField]
    private string boostPadAudioID = "Boost";
    [SerializeField]
    private AudioSource motorAudio;
    /// <summary>
    /// Volume and pitch are lerped between these bounds by currentVelocity / 36, so both reach
    /// their maximum at speed 36 and above.
    /// </summary>
    [SerializeField]
    private float minMotorVolume;
    [SerializeField]
    private float maxMotorVolume = 1.0f;
    [SerializeField]
    private float minMotorPitch = 0.2f;
    [SerializeField]
    private float maxMotorPitch = 0.6f;


    public delegate void StateHandler();

    /// <summary>
    /// Static, so a listener hears these from every car; the idle and two slide events fire when a
    /// slide ends or starts.
    /// </summary>
    public static event StateHandler onSetIdleState;
    public static event StateHandler onSetLeftPowerSlideState;
    public static event StateHandler onSetRightPowerSlideState;
    public static event StateHandler onJump;
    public static event StateHandler onInAir;
    public static event StateHandler onBoostDrift;
    public static event StateHandler onBoostPad;

    /// <summary>
    /// Signed forward speed along the kart's facing; when it is negative, CalculateTurnRate
    /// reverses steering.
    /// </summary>
    public float currentVelocity {get; private set;}
    public CharacterController controller {get; private set;}
    /// <summary>
    /// Sideways speed along referenceTransform.right; it is zeroed on every grounded frame and
    /// builds up only in the air.
    /// </summary>
    public float airControlVelocity {get; private set;}
    /// <summary>
    /// Yaw in degrees per second applied on the last grounded frame; zero while airborne.
    /// </summary>
    public Vector3 currentTurnRate {get; private set;}
    /// <summary>
    /// True while ModifyTurnRate runs, which blocks new modifiers.
    /// </summary>
    public bool isTurnRateLocked {get; private set;}
    public bool isActive { get; private set; }
    public bool isDead { get; private set; }
    public bool gameOver { get; private set; }
    public bool isGrounded { get; private set; }

    private bool isPowerSliding;
    private bool isBoostActive;
    /// <summary>
    /// -1 for a left slide, +1 for a right slide, 0 when not sliding.
    /// </summary>
    private float powerSlideModifier;
    /// <summary>
    /// Seconds of grounded sliding in the current slide.
    /// </summary>
    private float powerSlideCharge;
    private float horizontalInput;
    /// <summary>
    /// Vertical speed fed into refVelocity; set by CalculateGrounded, Jump and CheckDestination.
    /// </summary>
    private float yVelocity;
    /// <summary>
    /// The controller's vertical speed from the last grounded frame that had ground under the
    /// raycast; this is the speed the kart takes off with when it leaves the ground.
    /// </summary>
    private float lastYVelocity;
    private bool lastGrounded;
    /// <summary>
    /// World velocity moved each frame, before sideways air control is added. Its horizontal part
    /// is kept through air frames, so momentum carries while airborne.
    /// </summary>
    private Vector3 refVelocity = Vector3.zero;
    /// <summary>
    /// Shared by the LateUpdate sphere cast and the CalculateGrounded raycast; while dead, the mesh
    /// tilt reuses whatever normal was stored last.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Extra yaw in degrees per second from ModifyTurnRate, added on top of the steering rate.
    /// </summary>
    private float turnRateModifier;
    /// <summary>
    /// Keeps PowerSlideDelayRoutine waiting; any enable or disable of a slide clears it.
    /// </summary>
    private bool tryingToSlide;
    /// <summary>
    /// Held state of the two slide buttons. Holding both cancels the slide, and releasing one then
    /// slides toward the side still held.
    /// </summary>
    private bool leftButtonActive;
    private bool rightButtonActive;
    /// <summary>
    /// Set by Jump and consumed by the next CalculateGrounded, which then reports airborne for one
    /// frame so the ground logic does not overwrite the jump speed.
    /// </summary>
    private bool isJumping;

    private Renderer[] allRenderers;

	/// <summary>
	/// Caches components and subscribes lifecycle handlers that last for the object's whole life.
	/// The motor stays muted until the first grounded frame sets its volume.
	/// </summary>
	void Awake()
    {
        isTurnRateLocked = false;
        isGrounded = false;
        this.controller = GetComponent<CharacterController>();
        // Moves the boost trail out of the kart's hierarchy; HandlePowerSlide then places it
        // explicitly.
        powerSlideBoostTrailRoot.parent = this.transform.parent;

        // Includes inactive children, so ActivateRenderers and DeactivateRenderers reach every
        // renderer.
        allRenderers = GetComponentsInChildren<Renderer>(true);

        LBPKGame.onInitialize += Initialize;
        LBPKGame.onDeinitialize += Deinitialize;

        LBPKGame.onPlayerDie += KillCar;
        LBPKGame.onPlayerAlive += ResurrectCar;
        LBPKGame.onPlayerReset += ResetCar;
        LBPKGame.onSpecialPlayerReset += ResetCar;
        motorAudio.volume = 0;
	}

    /// <summary>
    /// Deinitialize also runs here, so the per-session handlers are removed even if onDeinitialize
    /// never fired; removing a handler that is not subscribed has no effect.
    /// </summary>
    void OnDestroy()
    {
        LBPKGame.onInitialize -= Initialize;
        LBPKGame.onDeinitialize -= Deinitialize;

        LBPKGame.onPlayerDie -= KillCar;
        LBPKGame.onPlayerAlive -= ResurrectCar;
        LBPKGame.onPlayerReset -= ResetCar;
        LBPKGame.onSpecialPlayerReset -= ResetCar;
        Deinitialize();
    }

    /// <summary>
    /// Subscribes the per-session handlers: buttons 1 and 3 drive left and right slides, and a
    /// starting minigame or depleted time ends any slide.
    /// </summary>
    void Initialize()
    {
        InputManager.onButton1Up += DoLeftPowerSlideRelease;
        InputManager.onButton1Down += DoLeftPowerSlide;
        InputManager.onButton3Up += DoRightPowerSlideRelease;
        InputManager.onButton3Down += DoRightPowerSlide;
        LBPKGame.onGameStart += StartGame;
        LBPKGame.onGameEnd += EndGame;
        LBPKGame.onActivateGame += Activate;
        LBPKGame.onDeactivateGame += Deactivate;
        LBPKGameManager.onMinigameStarting += InterruptPowerSlide;
        LBPKTimeManager.onTimeDepleted += SetGameOver;
        Debug.Log(string.Format("Start subscription"));
    }

    void Deinitialize()
    {
        InputManager.onButton1Up -= DoLeftPowerSlideRelease;
        InputManager.onButton1Down -= DoLeftPowerSlide;
        InputManager.onButton3Up -= DoRightPowerSlideRelease;
        InputManager.onButton3Down -= DoRightPowerSlide;
        LBPKGame.onGameStart -= StartGame;
        LBPKGame.onGameEnd -= EndGame;
        LBPKGame.onActivateGame -= Activate;
        LBPKGame.onDeactivateGame -= Deactivate;
        LBPKGameManager.onMinigameStarting -= InterruptPowerSlide;
        LBPKTimeManager.onTimeDepleted -= SetGameOver;
        Debug.Log(string.Format("End subscription"));
    }

	/// <summary>
	/// Input is read even while inactive or dead. After game over it decays toward zero at 0.5 per
	/// second instead of following the player.
	/// </summary>
	void Update()
    {
        horizontalInput = gameOver ? Mathf.Lerp(horizontalInput, 0f, Time.deltaTime * .5f) : InputManager.instance.horizontalInput;

        if (!isActive || isDead)
        {
            return;
        }

        HandleMovement();
        HandlePowerSlide();
	}

    /// <summary>
    /// Runs after Update, so the mesh tilt reflects this frame's movement.
    /// </summary>
    void LateUpdate()
    {
        if (isDead)
        {
            // While dead, the mesh keeps easing toward the last stored ground normal without
            // probing again.
            kartMesh.rotation = Quaternion.Lerp(kartMesh.rotation, Quaternion.LookRotation(hit.normal, this.transform.forward), Time.deltaTime * kartMeshGroundRotationSpeed);
            return;
        }

        // A 0.1-radius sphere cast below the kart finds the ground normal; it also overwrites hit.
        if (Physics.SphereCast(this.transform.position, .1f, -Vector3.up, out hit, wheelRaycastLength, wheelLayerMask))
        {
            kartMesh.rotation = Quaternion.Lerp(kartMesh.rotation, Quaternion.LookRotation(hit.normal, this.transform.forward), Time.deltaTime * kartMeshGroundRotationSpeed);
        }
        else
        {
            // In the air the mesh pitches with vertical speed: at -25 with sensitivity 0.04 the
            // look vector becomes (0, 1, 1) instead of (0, 1, 0) when level, a 45 degree change.
            kartMesh.localRotation = Quaternion.Lerp(kartMesh.localRotation, Quaternion.LookRotation(new Vector3(0f, 1f, -controller.velocity.y * kartMeshAirRotationSensitivity), Vector3.forward), Time.deltaTime * kartMeshAirRotationSpeed);
        }
    }

    /// <summary>
    /// The order matters. Grounding sets isGrounded and yVelocity, the branches then build
    /// refVelocity, and CheckDestination may switch the kart to airborne before the frame's single
    /// Move.
    /// </summary>
    void HandleMovement()
    {
        this.isGrounded = CalculateGrounded();

        if (isGrounded)
        {
            // Steering applies only on the ground; turnRateModifier adds the avoidance push on
            // top.
            currentTurnRate = CalculateTurnRate() + Vector3.up * turnRateModifier;
            this.transform.Rotate(currentTurnRate * Time.deltaTime);

            // After game over, speed eases toward zero instead of accelerating.
            if(!gameOver)
                currentVelocity += acceleration * Time.deltaTime;
            else
                currentVelocity = Mathf.Lerp(currentVelocity, 0f, Time.deltaTime * 1f);

            // Drag is applied after acceleration. With the defaults 1 and 0.9, speed levels off
            // near 9.5, where the gain of 1 per second matches a loss of about 10.5% per second.
            currentVelocity *= Mathf.Pow(groundDrag, Time.deltaTime);

            Vector3 groundDragVelocity = currentVelocity * controller.transform.forward;
            // Flattened to the horizontal plane, so air control pushes sideways with no vertical
            // part.
            referenceTransform.forward = new Vector3(this.transform.forward.x, 0f, this.transform.forward.z).normalized;


            // The horizontal part follows the kart's facing; the vertical part comes from
            // CalculateGrounded.
            refVelocity = new Vector3(groundDragVelocity.x, yVelocity, groundDragVelocity.z);
            // Resets on every grounded frame, so sideways air drift does not carry on after
            // landing.
            airControlVelocity = 0f;

            // Muted while time is paused; otherwise the motor follows speed and reaches full at
            // 36.
            if(Time.timeScale > 0)
            {
                motorAudio.volume = Mathf.Lerp(minMotorVolume, maxMotorVolume, currentVelocity / 36f);
                motorAudio.pitch = Mathf.Lerp(minMotorPitch, maxMotorPitch, currentVelocity / 36f);
            }
            else
            {
                motorAudio.volume = 0;
            }
            
        }
        else
        {
            currentTurnRate = Vector3.zero;
            // Eases toward input times airControlForce: with the defaults, full input heads toward
            // 25 units per second sideways.
            airControlVelocity = Mathf.Lerp(airControlVelocity, horizontalInput * airControlForce, Time.deltaTime * airControlSensitivity);
            // Horizontal momentum from the last grounded frame is kept; only the vertical speed
            // changes.
            refVelocity = new Vector3(refVelocity.x, yVelocity, refVelocity.z);
        }

        // May replace refVelocity's vertical part with the take-off speed before Move runs.
        CheckDestination();
        // Air control acts along referenceTransform.right, whose direction was fixed on the last
        // grounded frame.
        controller.Move((refVelocity + referenceTransform.right * airControlVelocity) * Time.deltaTime);
    }

    /// <summary>
    /// Decides whether the kart is grounded and sets yVelocity as a side effect. It checks, in this
    /// order: a pending jump, the controller's own flag, a short raycast while falling, and then
    /// either take-off or continued flight.
    /// </summary>
    bool CalculateGrounded()
    {
        // A jump forces one airborne frame, so the yVelocity set by Jump survives; isJumping is
        // consumed here.
        if (isJumping)
        {
            lastGrounded = false;
            isJumping = false;
            return false;
        }

        if (controller.isGrounded)
        {
            lastGrounded = true;
            // Grounded with ground below: pushes down by gravity to stay on slopes, and records
            // the controller's vertical speed for a later take-off.
            if (Physics.Raycast(this.transform.position, -Vector3.up, out hit, wheelRaycastLength, wheelLayerMask))
            {
                yVelocity = controller.velocity.y - gravity;
                lastYVelocity = controller.velocity.y;
            }
            else
            {
                // Grounded by the controller but with nothing under the ray, as on an edge: reuses
                // the recorded vertical speed.
                yVelocity = lastYVelocity;
            }
            return true;
        }

        // Not grounded by the controller, but ground is close below while moving down: the kart
        // falls at a constant speed of gravity and still counts as grounded.
        if (Physics.Raycast(this.transform.position, -Vector3.up, out hit, wheelRaycastLength, wheelLayerMask) && yVelocity < 0)
        {
            yVelocity = -gravity;
            return true;
        }

        // First airborne frame: announces it and launches with the recorded vertical speed, which
        // is then cleared.
        if (lastGrounded)
        {
            if(onInAir != null)
                onInAir();
            yVelocity = lastYVelocity;
            lastYVelocity = 0f;
            lastGrounded = false;
        }
        else
        {
            // Later airborne frames accelerate downward by gravity per second.
            yVelocity -= gravity * Time.deltaTime;
        }

        return false;
    }

    /// <summary>
    /// Looks ahead while grounded for driving off an edge, using two raycasts: one toward the
    /// position expected next frame and one down from it.
    /// </summary>
    void CheckDestination()
    {
        if (!isGrounded)
        {
            return;
        }

        Vector3 groundDragVelocity = new Vector3(refVelocity.x, 0f, refVelocity.z);
        // Offset from the kart to a point wheelRaycastYPredictionOffset above where the next
        // horizontal step ends.
        Vector3 predictionRaycastDestination = Vector3.up * wheelRaycastYPredictionOffset + (groundDragVelocity + referenceTransform.right * airControlVelocity) * Time.deltaTime;

        // The kart counts as airborne only when the path to that point is clear and nothing lies
        // below it within offset plus wheel length plus one frame of gravity fall; a wall ahead or
        // ground below keeps it grounded.
        if (!Physics.Raycast(this.transform.position, predictionRaycastDestination, Vector3.Magnitude(predictionRaycastDestination), wheelLayerMask) &&
            !Physics.Raycast(this.transform.position + predictionRaycastDestination, -Vector3.up, wheelRaycastYPredictionOffset + wheelRaycastLength + gravity * Time.deltaTime, wheelLayerMask))
        {
            if (onInAir != null)
                onInAir();
            // The same take-off as in CalculateGrounded, written into refVelocity at once so this
            // frame's Move already uses it.
            yVelocity = lastYVelocity;
            lastYVelocity = 0f;
            refVelocity = new Vector3(refVelocity.x, yVelocity, refVelocity.z);
            lastGrounded = false;
        }
    }

    /// <summary>
    /// On each frame of a slide: ends the slide if the kart has stopped, charges and runs effects
    /// on the ground, and stops the loop and regular particles in the air.
    /// </summary>
    void HandlePowerSlide()
    {
        if (isPowerSliding)
        {
            // A slide needs forward speed; reaching zero ends it with no boost.
            if (currentVelocity <= 0)
            {
                DisablePowerSlide(false);
                return;
            }

            if (isGrounded)
            {
                AudioManager.instance.Play(driftLoopAudioID);

                // Only grounded time charges. With a charge time of 1, the boost is ready after
                // just over one second of grounded sliding.
                powerSlideCharge += Time.deltaTime;
                if (powerSlideCharge > powerSlideBoostChargeTime)
                {
                    // Runs once per slide: swaps the regular slide particles for the boost ones
                    // and plays the charged sound.
                    if(!isBoostActive)
                    {
                        isBoostActive = true;
                        AudioManager.instance.Play(driftBoostChargedAudioID);
                        foreach (ParticleSystem system in powerSlideBoostParticleSystem)
                        {
                            if (!system.isPlaying)
                            {
                                system.Play();     
                            }
                        }

                        foreach (ParticleSystem system in powerSlideParticleSystems)
                        {
                            if (system.isPlaying)
                            {
                                system.Stop();
                            }
                        }

                    }
                    // The trail root sits outside the kart's hierarchy, so it is copied to the
                    // parent's pose on every charged frame.
                    powerSlideBoostTrailRoot.position = powerSlideBoostTrailParent.position;
                    powerSlideBoostTrailRoot.rotation = powerSlideBoostTrailParent.rotation;
                }

                // Until the charge completes, the regular slide particles keep running, and they
                // restart after time in the air.
                if(!isBoostActive)
                {
                    foreach (ParticleSystem system in powerSlideParticleSystems)
                    {
                        if (!system.isPlaying)
                        {
                            system.Play();     
                        }
                    }
                }
            }
            else
            {
                // In the air the loop sound and regular particles stop; the boost particles are
                // left as they are.
                AudioManager.instance.Stop(driftLoopAudioID);
                foreach (ParticleSystem system in powerSlideParticleSystems)
                {
                    if (system.isPlaying)
                    {
                        system.Stop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends any slide without a boost, then scales both speeds by collisionFactor, including
    /// refVelocity's vertical part; 0.5 halves them.
    /// </summary>
    public void HandleCollision(float collisionFactor)
    {
        DisablePowerSlide(false);
        currentVelocity *= collisionFactor;
        refVelocity *= collisionFactor;
       
    }
        

    /// <summary>
    /// Ignores requests while locked or too small: with threshold 10, -8 does nothing and -12
    /// proceeds. An accepted request acts as a collision and starts a decaying yaw push.
    /// </summary>
    public void HandleTurnRateModification(float modifier, float collisionFactor)
    {
        if(isTurnRateLocked || Mathf.Abs(modifier) < avoidanceThreshold)
        {
            return;
        }

        HandleCollision(collisionFactor);
        
        StartCoroutine(ModifyTurnRate(modifier));
    }

    /// <summary>
    /// Lerps the modifier linearly to zero over avoidanceTime and holds the lock meanwhile. With
    /// modifier 40 and 0.25 seconds, it is about 20 after 0.125 seconds.
    /// </summary>
    private IEnumerator ModifyTurnRate(float modifier)
    {
        isTurnRateLocked = true;
        float lerpValue = 0f;

        while(lerpValue < 1)
        {
            turnRateModifier = Mathf.Lerp(modifier, 0f, lerpValue);
            lerpValue += Time.deltaTime / avoidanceTime;
            yield return null;
        }

        // Cleared here because the loop's last value was set while lerpValue was still below 1, so
        // it is not yet zero.
        turnRateModifier = 0;
        isTurnRateLocked = false;
    }

    void DoPowerSlidePress()
    {
        if(!isActive || isDead || gameOver)
            return;

        if (horizontalInput > powerSlideSensitivity)
        {
            EnablePowerSlide(false);
        }
        else if (horizontalInput < -powerSlideSensitivity)
        {
            EnablePowerSlide(true);
        }
        else
        {
            StartCoroutine(PowerSlideDelayRoutine());
        }
    }

    /// <summary>
    /// Pressing while the other button is held cancels any slide instead of starting one.
    /// </summary>
    void DoLeftPowerSlide()
    {
        leftButtonActive = true;
        if (!rightButtonActive)
            EnablePowerSlide(true);
        else InterruptPowerSlide();
    }

    /// <summary>
    /// Mirror of DoLeftPowerSlide for the right button.
    /// </summary>
    void DoRightPowerSlide()
    {
        rightButtonActive = true;
        if (!leftButtonActive)
            EnablePowerSlide(false);
        else InterruptPowerSlide();
    }

    IEnumerator PowerSlideDelayRoutine()
    {
        tryingToSlide = true;
        if (isGrounded)
            Jump(jumpForce);
        while (tryingToSlide && horizontalInput < powerSlideSensitivity && horizontalInput > -powerSlideSensitivity)
        {
            yield return null;
        }

        if (horizontalInput > powerSlideSensitivity)
        {
            EnablePowerSlide(false);
        }
        
        if (horizontalInput < -powerSlideSensitivity)
        {
            EnablePowerSlide(true);
        }
    }

    /// <summary>
    /// Also used to switch direction mid-slide, and the charge restarts at zero, so switching loses
    /// the built-up boost. It does nothing at zero or negative speed, though tryingToSlide is still
    /// cleared.
    /// </summary>
    void EnablePowerSlide(bool leftPowerSlide)
    {
        tryingToSlide = false;

        if (currentVelocity <= 0)
            return;

        isPowerSliding = true;
        // Sign that CalculateTurnRate uses to turn toward the slide's side.
        powerSlideModifier = leftPowerSlide ? -1 : 1;
        powerSlideCharge = 0f;
        AudioManager.instance.Play(driftLoopAudioID);
        if(leftPowerSlide)
        {
            LBPKCarController.onSetLeftPowerSlideState();
        }
        else
        {
            LBPKCarController.onSetRightPowerSlideState();
        }
    }

    /// <summary>
    /// Ignored while inactive or after game over. With the right button still held, it starts a
    /// right slide instead of ending.
    /// </summary>
    void DoLeftPowerSlideRelease()
    {
        if(isActive && !gameOver)
        {
            leftButtonActive = false;
            if (!rightButtonActive) 
            {
                // Release with no other button held ends the slide and may boost.
                DisablePowerSlide(true);
            }
            else
            {
                EnablePowerSlide(false);
            }
        }
    }

    void DoRightPowerSlideRelease()
    {
        if(isActive && !gameOver)
        {
            rightButtonActive = false;
            if (!leftButtonActive)
            {
                DisablePowerSlide(true);
            }
            else
            {
                EnablePowerSlide(true);
            }
        }
    }

    /// <summary>
    /// Ends the slide with no boost; does nothing while inactive.
    /// </summary>
    void InterruptPowerSlide()
    {
        if(!isActive)
        {
            return;
        }

        DisablePowerSlide(false);
    }

    /// <summary>
    /// Returns early when no slide is active, so repeated calls are harmless; canBoost is true only
    /// for button releases.
    /// </summary>
    void DisablePowerSlide(bool canBoost)
    {
        tryingToSlide = false;

        if (!isPowerSliding)
        {
            return;
        }

        isPowerSliding = false;
        powerSlideModifier = 0f;
        AudioManager.instance.Stop(driftLoopAudioID);

        foreach (ParticleSystem system in powerSlideParticleSystems)
        {
            system.Stop();
        }

        foreach (ParticleSystem system in powerSlideBoostParticleSystem)
        {
            system.Stop();     
        }

        onSetIdleState();

        // A boost needs the charge to be strictly greater than the charge time, the same test
        // HandlePowerSlide uses to switch particles.
        if (canBoost && powerSlideCharge > powerSlideBoostChargeTime)
        {
            Boost(powerSlideBoostFactor, false, powerSlideBoostMinSpeed);
        }

        // Reset only after the boost check has read it.
        powerSlideCharge = 0f;
        isBoostActive = false;
    }

    /// <summary>
    /// Adds force to the last recorded vertical speed, floored at 0: with lastYVelocity -2 and
    /// force 6 the jump starts at 4, and with -8 it starts at 0.
    /// </summary>
    public void Jump(float force)
    {
        isJumping = true;
        yVelocity = (lastYVelocity + force < 0) ? 0 : lastYVelocity + force;
        if (onJump != null)
            onJump();
    }
    
    public void SetVelocity(float velocity)
    {
        this.currentVelocity = velocity;
    }

    /// <summary>
    /// Sets the transform directly rather than through controller.Move.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        this.transform.position = position;
    }

    /// <summary>
    /// Multiplies the speed rather than adding to it. With speed 20 and factor 100 the result
    /// clamps to 100; with 0.1 it is 10, which rises to a minSpeed of 15.
    /// </summary>
    public void Boost(float force, bool isPad, float minSpeed)
    {
        currentVelocity = Mathf.Clamp(currentVelocity * force, minSpeed, 100.0f);


        if(isPad)
        {
            LBPKAchievementHandler.instance.IncrementJetpackAchievement();
            AudioManager.instance.Play(boostPadAudioID);
            // A pad boost cancels a slide without the slide's own boost.
            InterruptPowerSlide();

            if (onBoostPad != null)
                onBoostPad();
        }
        else
        {
            LBPKAchievementHandler.instance.IncrementDriftBoostAchievement();
            AudioManager.instance.Play(boostDriftAudioID);

            if (onBoostDrift != null)
                onBoostDrift();
        }
    }

    /// <summary>
    /// Returns yaw in degrees per second about the kart's up axis, which HandleMovement scales by
    /// deltaTime.
    /// </summary>
    Vector3 CalculateTurnRate()
    {
        if(isPowerSliding)
        {
            // Input is remapped so that pushing toward the slide gives 1 and pushing away gives 0:
            // in a left slide (modifier -1), input -1 gives (1 + 1) / 2 = 1 and input +1 gives 0.
            return powerSlideCurve.Evaluate((horizontalInput * powerSlideModifier + 1) / 2f) * powerSlideMaxTurnRate * Vector3.up * powerSlideModifier;
        }

        float velocityModifier = currentVelocity >= 0f ? 1 : -1;

        // Below the threshold, steering scales with signed speed: at speed 5, threshold 10 and
        // rate 2, full input gives 1 degree per second.
        if (Mathf.Abs(currentVelocity) < turnRateVelocityThreshold)
        {
            return (horizontalInput * currentVelocity / turnRateVelocityThreshold) * Vector3.up * turnRate;
        }

        // Above the threshold the rate is constant, with its sign flipped when moving backward.
        return horizontalInput * Vector3.up * turnRate * velocityModifier;
    }

    /// <summary>
    /// Draws the wheel ray and, in play mode, the downward look-ahead ray from CheckDestination.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(this.transform.position, this.transform.position + -this.transform.up * wheelRaycastLength);
        if (Application.isPlaying)
        {
            Gizmos.color = Color.red;
            Vector3 groundDragVelocity = new Vector3(refVelocity.x, 0f, refVelocity.z);
            Vector3 predictionRaycastDestination = Vector3.up * wheelRaycastYPredictionOffset + (groundDragVelocity + referenceTransform.right * airControlVelocity) * Time.deltaTime;
            Gizmos.DrawRay(this.transform.position + predictionRaycastDestination, -Vector3.up * (wheelRaycastYPredictionOffset + wheelRaycastLength + gravity * Time.deltaTime));
        }
    }
    
    /// <summary>
    /// Clears game over before resetting, so the kart can accelerate again.
    /// </summary>
    private void StartGame()
    {
        gameOver = false;
        ResetCar();
    }

    private void KillCar()
    {
        isDead = true;
    }

    /// <summary>
    /// Restarts at speed 5 rather than zero.
    /// </summary>
    private void ResurrectCar()
    {
        isDead = false;
        currentVelocity = 5f;
    }

    /// <summary>
    /// Stops all coroutines, including any ModifyTurnRate, so the lock and modifier are cleared
    /// here by hand. It does not move the kart or clear yVelocity.
    /// </summary>
    private void ResetCar()
    {
        Debug.Log("ResetCar");
        refVelocity = Vector3.zero;
        currentVelocity = 0f;
        lastYVelocity = 0f;
        leftButtonActive = false;
        rightButtonActive = false;
        DisablePowerSlide(false);
        StopAllCoroutines();
        turnRateModifier = 0f;
        isTurnRateLocked = false;
        tryingToSlide = false;
        controller.Move(Vector3.zero);
        isBoostActive = false;
        isDead = false;
    }

    /// <summary>
    /// Toggles every renderer found in Awake, including those that were inactive then.
    /// </summary>
    public void ActivateRenderers()
    {
        foreach (Renderer renderer in allRenderers)
        {
            renderer.enabled = true;
        }
    }

    public void DeactivateRenderers()
    {
        foreach (Renderer renderer in allRenderers)
        {
            renderer.enabled = false;
        }
    }

    void EndGame()
    {
        Debug.Log("CarC endgame");
        ResetCar();
    }

    void Activate()
    {
        isActive = true;
    }

    void Deactivate()
    {
        isActive = false;
    }

    /// <summary>
    /// Ends any slide before setting the flag. After that, button releases are ignored, and Update
    /// and HandleMovement ease input and speed to zero.
    /// </summary>
    void SetGameOver()
    {
        InterruptPowerSlide();
        gameOver = true;
    }
}
