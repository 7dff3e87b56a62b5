using UnityEngine;

/// <summary>
/// The player rides forward through the level modules at speed while a run is on and the main game
/// is active, and the camera follows (INFGameMoveManager) at its place along the current module's
/// spline. Shoot throws a shock grenade from the pool named grenadePoolName into the screen. Damage
/// goes to INFHealthManager, at most once per damageCooldown; a health of 0 kills the player, which
/// ends the run.
/// </summary>
public class INFPlayer : MonoBehaviour {

    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private INFGameMoveManager moveManager;
    [SerializeField]
    private Camera worldCamera;
    [SerializeField]
    private Transform throwFrom;
    [SerializeField]
    private string grenadePoolName = "ShockGrenadePool";
    [SerializeField]
    private float damageCooldown = 1f;

    private bool mActive;
    private bool mRunning;
    private bool mDead;
    private float mDamageTimer;
    private float mSplinePos;
    private INFLevelModule mModule;
    private Vector3 mStartPos;
    private INFPool mGrenadePool;

    void Awake() {
        mStartPos = transform.position;
        INFGame.onInitialize += Initialize;
        INFGame.onDeinitialize += Deinitialize;
        // Kept for the object's whole life: a run aborted while suspended ends after Deinitialize.
        INFGame.onGameEnd += GameEnd;
    }

    void OnDestroy() {
        INFGame.onInitialize -= Initialize;
        INFGame.onDeinitialize -= Deinitialize;
        INFGame.onGameEnd -= GameEnd;
        Deinitialize();
    }

    void Initialize() {
        INFGame.onActivateGame += Activate;
        INFGame.onDeactivateGame += Deactivate;
        INFGame.onGameStart += GameStart;
        INFGame.onPlayerReset += PlayerReset;
    }

    void Deinitialize() {
        INFGame.onActivateGame -= Activate;
        INFGame.onDeactivateGame -= Deactivate;
        INFGame.onGameStart -= GameStart;
        INFGame.onPlayerReset -= PlayerReset;
    }

    void Activate() {
        mActive = true;
    }

    void Deactivate() {
        mActive = false;
    }

    /// <summary>
    /// The ride starts with the run, alive, with the camera on its starting splines.
    /// </summary>
    void GameStart() {
        mDead = false;
        mRunning = true;
        mDamageTimer = 0f;
        if (moveManager) {
            moveManager.ResetCamera();
        }
    }

    /// <summary>
    /// Back to the start position, as the modules go back to their start layout.
    /// </summary>
    void GameEnd() {
        mRunning = false;
        mSplinePos = 0f;
        mModule = null;
        transform.position = mStartPos;
    }

    /// <summary>
    /// Moves on to the start of the module ahead, as a checkpoint.
    /// </summary>
    void PlayerReset() {
        if (mModule && mModule.nextModule) {
            transform.position = mModule.nextModule.transform.position;
        }
    }

    void Update() {
        if (!mActive || !mRunning || mDead) {
            return;
        }
        mDamageTimer -= Time.deltaTime;
        transform.position += transform.forward * speed * Time.deltaTime;

        if (mModule && mModule.spline) {
            mSplinePos = mModule.spline.GetClosestPointParam(transform.position, 5, 0, 1, 0.01f);
        }
        if (moveManager) {
            moveManager.UpdateCamera(mSplinePos);
        }
    }

    void OnTriggerEnter(Collider other) {
        INFLevelModule module = other.GetComponent<INFLevelModule>();
        if (module && module != mModule) {
            mModule = module;
            Debug.Log("Player entered " + module.name
                + (module.nextModule ? ", next " + module.nextModule.name : ""));
        }
        INFCollisionDamage collisionDamage = other.GetComponent<INFCollisionDamage>();
        if (collisionDamage) {
            TakeDamage(collisionDamage.dealsDamageOnCollision);
        }
    }

    public void Shoot() {
        if (!mActive || !mRunning || mDead) {
            return;
        }
        if (!mGrenadePool) {
            mGrenadePool = INFPoolManager.instance.GetPool(grenadePoolName);
        }
        if (!mGrenadePool) {
            return;
        }
        INFPoolObject pObject = mGrenadePool.Withdraw();
        if (!pObject) {
            return;
        }
        INFShockGrenade grenade = pObject.GetComponent<INFShockGrenade>();
        pObject.transform.position = throwFrom.position;
        grenade.Throw(worldCamera.transform.forward);
    }

    /// <summary>
    /// False once the player is dead, so the attacker leaves. Within damageCooldown of the last
    /// hit no more damage is taken.
    /// </summary>
    public bool TakeDamage(float damage) {
        if (mDead) {
            return false;
        }
        if (mDamageTimer > 0f) {
            return true;
        }
        mDamageTimer = damageCooldown;
        Debug.Log("Player hit for " + damage);
        INFHealthManager.instance.RemoveHealth(damage);
        return !mDead;
    }

    public void Die() {
        if (mDead) {
            return;
        }
        mDead = true;
        Debug.Log("INF player died");
        INFScoreManager.instance.GameOver();
        INFGameManager.instance.GameOver();
    }
}
