/*
 * An enemy that faces its target and fires rockets from a shared pool, taking turns with an
 * INFWaypointControlled movement controller. It hooks INFGame events in two stages: initialize and
 * deinitialize on awake, then activate and deactivate, and it updates only while active. Shooting
 * is allowed only after SetCanShoot(true). After each shot, or when the target comes too close, it
 * hands control back to the movement controller. A sticker hit makes it fall under gravity and
 * removes it after dyingTime.
 */
using UnityEngine;

public class INFEnemyAppache : INFEnemy {
    public float maxRange;
    public float minRange;
    public float shortestDistance;
    public float cooldown;
    public Transform target;
    public INFWaypointControlled movementController;

    [SerializeField]
    private Transform missilePointR;
    [SerializeField]
    private Transform missilePointL;
    [SerializeField]
    private Animation myAnimation;

    [SerializeField]
    private BaseSFX rocketLaunch;

    [SerializeField]
    private string rocketPoolName = "RocketPool";
    [SerializeField]
    private float dyingTime = 3.0f;

    [SerializeField]
    private INFPool rocketPool;
    /// <summary>
    /// Counts down while the target is in range. A rocket fires when it reaches zero, and one
    /// cooldown period is then added back.
    /// </summary>
    private float mCooldownTimer;
    private Vector3 mPrevViewPos;

    private bool mActive;

    private bool mCanShoot;
    private bool mDying;
    private float mDyingTimer;


    public INFEnemyAppache() { }

    protected override void myAwake() {
        base.myAwake();
        INFGame.onInitialize += Initialize;
        INFGame.onDeinitialize += Deinitialize;
    }

    void Start() {
        if (!target) {
            target = INFGameVariables.instance.playerTarget;
        }
        // The launch sound is moved under the shared 3D audio parent and placed at the enemy on
        // each shot.
        rocketLaunch.transform.parent = AudioManager.instance.audioParent3d;
        rocketPool = INFPoolManager.instance.GetPool(rocketPoolName);
        myStart();
    }

    protected override void myOnDestroy() {
        base.myOnDestroy();
        INFGame.onInitialize -= Initialize;
        INFGame.onDeinitialize -= Deinitialize;
        // Deinitialize also runs here, so the activation handlers are removed even if
        // onDeinitialize never fired.
        Deinitialize();
    }

    protected override void Initialize() {
        base.Initialize();
        INFGame.onActivateGame += Activate;
        INFGame.onDeactivateGame += Deactivate;
    }

    protected override void Deinitialize() {
        base.Deinitialize();
        INFGame.onActivateGame -= Activate;
        INFGame.onDeactivateGame -= Deactivate;
    }

    private void Activate() {
        mActive = true;
    }

    private void Deactivate() {
        mActive = false;
    }

    protected override void myUpdate() {
        base.myUpdate();

        // While dying, all other behaviour stops, and Die runs once dyingTime has passed.
        if (mDying) {
            mDyingTimer -= Time.deltaTime;
            if (mDyingTimer <= 0) {
                Die();
                mDying = false;
            }
            return;
        }

        // After a throw, the speed falls by half its value per second of frame time. Below 2.5 it
        // snaps to zero and the enemy becomes idle. Example: at 60 fps each frame removes about
        // 0.83 percent of the speed.
        if(mState == State.thrown) {
            rigidbody.velocity -= 0.5f * Time.deltaTime * rigidbody.velocity;
            Debug.Log(rigidbody.velocity.magnitude);
            if (rigidbody.velocity.magnitude < 2.5) {
                rigidbody.velocity = Vector3.zero;
                mState = State.idle;
            }
        }

        transform.LookAt(target, Vector3.up);

        float distance = (target.position - transform.position).magnitude;

        // Beyond maxRange nothing happens. Closer than minRange, the shot is given up, the
        // cooldown is reset and movement resumes. Between the two, the cooldown runs and a rocket
        // fires when it expires.
        if (mCanShoot) {
            if(distance <= maxRange) {
                if(distance < minRange) {
                    mCooldownTimer = cooldown;
                    mCanShoot = false;
                    movementController.SetCanMove(true);
                    return;
                }

                Debug.DrawLine(transform.position, target.position, Color.red);
                if (mCooldownTimer <= 0) {
                    rocketLaunch.Play();
                    rocketLaunch.transform.position = transform.position;
                    INFRocket rocket = GetRocket();
                    if (rocket) {
                        rocket.Throw(Random.Range(0, 2) == 0 ? missilePointR.position : missilePointL.position, target, gameObject);
                    }
                    
                    // Adding keeps any overshoot below zero. Example: a timer at -0.01 with
                    // cooldown 2 becomes 1.99.
                    mCooldownTimer += cooldown;
                    mCanShoot = false;
                    movementController.SetCanMove(true);
                } else {
                    mCooldownTimer -= Time.deltaTime;
                }
            }
        } else if(!movementController.GetCanMove() && distance <= maxRange) {
            movementController.BeginMovement();
        }
    }

    void Update() {
        // Nothing runs between deactivation and the next activation.
        if (!mActive) { return; }
        myUpdate();
    }

    /// <summary>
    /// A drop applies no physics here; it only stops shooting and lets the enemy move again.
    /// </summary>
    public override void Drop(Vector3 forward, float power) {
        mState = State.idle;
        mCanShoot = false;
        Debug.Log("incoming from appache drop");
        movementController.SetCanMove(true);
    }

    INFRocket GetRocket() {
        INFPoolObject po = rocketPool.Withdraw();
        // An empty pool returns null, so no rocket is fired that time.
        if (!po) { return null; }
        INFRocket rocket = po.GetComponent<INFRocket>();
        if(rocket) {
            return rocket;
        }

        Debug.LogError("Got something else than rocket from pool");

        return (INFRocket)Instantiate(rocket);
    }

    protected override void HitBySticker() {
        base.HitBySticker();
        // Switching off kinematic mode with gravity lets the enemy fall. Shooting and movement
        // stop until the dying timer calls Die.
        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        mDying = true;
        mDyingTimer = dyingTime;
        mCanShoot = false;

        Debug.Log("incoming from appache hitbysticker");
        movementController.SetCanMove(false);
    }

    public override void myReset()
    {
        // Undoes HitBySticker. The cooldown is set to zero, so the first allowed shot fires at
        // once.
        base.myReset();
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
        mDying = false;
        mCooldownTimer = 0;
        mCanShoot = false;
    }

    public void SetCanShoot(bool canShoot) {
        mCanShoot = canShoot;
    }
}
