/*
 * A ground enemy that, while idle and within jumpRange of the player, closes in every frame. It
 * steps part of the way toward the player, is pulled toward the nearest point on a spline, and
 * falls until it is level with the player. Inside attackRange it damages the player every frame.
 * Like the helicopter enemy, it hooks INFGame events on awake and updates only while activated. A
 * sticker hit starts a dying timer that ends in Die, and myReset restores colour and state when
 * the object is reused.
 */
using UnityEngine;

public class INFEnemyRusher : INFEnemy {

    public Spline spline;
    [SerializeField]
    private Renderer visual;

    [SerializeField]
    private float damage = 5;
    public float jumpRange = 100;
    public float speed = 20;
    public float toSplineSpeed = 20;
    [SerializeField]
    private float attackRange = 5;
    public bool moves;

    [SerializeField]
    private float startY = 5;
    [SerializeField]
    private float fallY = 1;
    private INFPlayer mPlayer;

    private Transform mTarget;
    private float mYVelocity;

    private bool moving = false;

    [SerializeField]
    private float dyingTime = 1.5f;

    private Color mBaseColor;

    private bool mActive;

    private bool mDying;
    private float mDyingTimer;


    /// <summary>
    /// Same condition as the movement check in myUpdate; INFRusherAudioRandomizer reads it to pick
    /// the rushing sound. It needs mTarget, which is set in myStart.
    /// </summary>
    public bool isRushing {
        get {
            return moves && mState == State.idle && Vector3.Distance(transform.position, mTarget.position) < jumpRange;
        }
    }

    protected override void myAwake() {
        base.myAwake();
        INFGame.onInitialize += Initialize;
        INFGame.onDeinitialize += Deinitialize;
    }

    protected override void myOnDestroy()
    {
        base.myOnDestroy();
        INFGame.onInitialize -= Initialize;
        INFGame.onDeinitialize -= Deinitialize;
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

    void Start()
    {
        myStart();
    }

    protected override void myStart() {
        base.myStart();
        if (!mTarget) {
            mTarget = INFGameVariables.instance.playerTransform;
        }
        mPlayer = INFGameVariables.instance.player;
        // Stores the first material's colour so myReset can restore every material after Attack
        // has turned them red.
        mBaseColor = visual.material.color;
    }

    void Update() {
        if (!mActive) { return; }
        myUpdate();
    }

    protected override void myUpdate() {
        base.myUpdate();

        // While dying, no movement or attack takes place, and Die runs once dyingTime has passed.
        if (mDying) {
            mDyingTimer -= Time.deltaTime;
            if (mDyingTimer <= 0) {
                Die();
                mDying = false;
            }
            return;
        }

        // MoveTowardsPlayerOnSpline starts from the position that MoveTowardsPlayer has just set
        // in the same frame.
        if (moves && mState == State.idle && Vector3.Distance(transform.position, mTarget.position) < jumpRange) {
            MoveTowardsPlayer();
            MoveTowardsPlayerOnSpline();
            if (Vector3.Distance(transform.position, mTarget.position) < attackRange) {
                Attack();
            }
        }
    }

    public override void PickUp()
    {
        base.PickUp();
        // Clearing moving makes the next approach start its fall again from startY.
        moving = false;
        rigidbody.isKinematic = false;
    }

    void MoveTowardsPlayerOnSpline() {
        if (!moving) {
            // startY is the first vertical speed of an approach. It is applied again only after
            // PickUp or myReset clears moving.
            mYVelocity = startY;
			moving = true;
        }

        Vector3 curPos = transform.position;
        // Lerp with speed * deltaTime as its fraction covers that share of the remaining gap.
        // Example: speed 20 at 60 fps covers a third; once 20 * dt reaches 1 it lands on the
        // target. The height is kept from the current position.
        Vector3 newPos = Vector3.Lerp(curPos, mTarget.position, speed * Time.deltaTime);
        newPos.y = curPos.y;

        // Above the player, the vertical speed drops by fallY per second and moves the height.
        // With a positive startY it rises first, then falls. On reaching the player's height it is
        // clamped there and the speed is zeroed.
        if (newPos.y > mTarget.position.y) {
            mYVelocity -= Time.deltaTime * fallY;
            newPos.y += mYVelocity * Time.deltaTime;
            if (newPos.y <= mTarget.position.y) {
                newPos.y = mTarget.position.y;
                mYVelocity = 0;
            }
        }

        // Searches spline parameters 0 to 1 for the nearest point. The pull toward it is capped at
        // toSplineSpeed per second and clipped so it never passes the point.
        float t = spline.GetClosestPointParam(transform.position, 5, 0, 1, 0.01f);
        Vector3 dir = spline.GetPositionOnSpline(t) - transform.position;
        Vector3 toSpline = (dir.normalized * Time.deltaTime * toSplineSpeed);

		if (toSpline.magnitude > dir.magnitude) {
			toSpline = dir;
		}
		
        dir.y = 0;
        transform.position = newPos + toSpline;
        transform.LookAt(mTarget.position);
    }

    void MoveTowardsPlayer() {
        transform.LookAt(mTarget.position);

        if (!moving) {
            mYVelocity = startY;
            moving = true;
        }

        Vector3 curPos = transform.position;
        Vector3 newPos = Vector3.Lerp(curPos, mTarget.position, speed * Time.deltaTime);
        newPos.y = curPos.y;

        if (newPos.y > mTarget.position.y) {
            mYVelocity -= Time.deltaTime * fallY;
            newPos.y += mYVelocity * Time.deltaTime;
            if (newPos.y <= mTarget.position.y) {
                newPos.y = mTarget.position.y;
                mYVelocity = 0;
            }
        }

        transform.position = newPos;
    }

    void Attack() {

        // When TakeDamage returns false the rusher is removed through Die. Otherwise it stays and
        // its materials turn red.
        if (!mPlayer.TakeDamage(damage)) {
            Die();
            return;
        }

        foreach (Material mat in visual.materials) {
            mat.color = Color.red;
        }

    }

    protected override void HitBySticker() {
        base.HitBySticker();
        // Movement stops while dying because myUpdate returns early until the timer runs out.
        mDying = true;
        mDyingTimer = dyingTime;
    }

    public override void myReset() {
        foreach (Material mat in visual.materials) {
            mat.color = mBaseColor;
        }

        // Clearing moving and returning to idle lets a reused rusher approach again from startY.
        mDying = false;
        moving = false;
        mState = State.idle;
        base.myReset();
    }
}
