using UnityEngine;
using System.Collections;

/// <summary>
/// Something the player grabs through its on-screen target (targetUI, an INFGrabNGUI): pressing the
/// target picks it up and pulls it to the hold point, releasing throws it. A thrown grabbable kills
/// the enemy it hits, and goes back to its pool after thrownTime unless something ends the throw
/// first. Subclasses hook in through the my* methods; per-frame work stays in them, since their own
/// Update hides any here.
/// </summary>
public class INFGrabbable : MonoBehaviour {

    public enum State {
        idle,
        pulled,
        held,
        thrown
    }

    public INFGrabNGUI targetUI;
    public LookAtTransform highlightTransform;
    public LookAtTransform grabbedEffectTransform;

    [SerializeField]
    private float thrownTime = 3f;

    protected State mState = State.idle;
    protected Camera mRenderCamera;

    private bool mStartKinematic;
    private bool mStartGravity;

    void Awake() {
        myAwake();
    }

    void Start() {
        myStart();
    }

    void OnDestroy() {
        myOnDestroy();
    }

    /// <summary>
    /// Keeps the body's settings so that myReset can put them back after a throw.
    /// </summary>
    protected virtual void myAwake() {
        if (rigidbody) {
            mStartKinematic = rigidbody.isKinematic;
            mStartGravity = rigidbody.useGravity;
        }
    }

    protected virtual void myStart() {

    }

    protected virtual void myOnDestroy() {

    }

    /// <summary>
    /// Subclasses subscribe these to their game's initialize events themselves.
    /// </summary>
    protected virtual void Initialize() {

    }

    protected virtual void Deinitialize() {

    }

    public State ReturnState() {
        return mState;
    }

    /// <summary>
    /// The camera the grabbable is seen through.
    /// </summary>
    public void SetRenderCamera(Camera renderCamera) {
        mRenderCamera = renderCamera;
    }

    public virtual void PickUp() {
        StopAllCoroutines();
        Debug.Log(name + " grabbed");
        mState = State.pulled;
        if (rigidbody) {
            rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Moves step units toward the hold point; arriving turns a pull into a hold. The body is kept
    /// still meanwhile.
    /// </summary>
    public void PullTo(Vector3 holdPoint, float step) {
        if (mState != State.pulled && mState != State.held) {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, holdPoint, step);
        if (rigidbody) {
            rigidbody.velocity = Vector3.zero;
        }
        if (transform.position == holdPoint) {
            mState = State.held;
        }
    }

    /// <summary>
    /// Throws along forward at power units per second.
    /// </summary>
    public virtual void Drop(Vector3 forward, float power) {
        mState = State.thrown;
        Debug.Log(name + " thrown");
        if (rigidbody) {
            rigidbody.isKinematic = false;
            rigidbody.velocity = forward.normalized * power;
        }
        StartCoroutine(ThrownRoutine());
    }

    IEnumerator ThrownRoutine() {
        float timer = thrownTime;
        while (timer > 0f) {
            timer -= Time.deltaTime;
            yield return null;
        }
        if (mState == State.thrown) {
            INFPoolObject pObject = GetComponent<INFPoolObject>();
            if (pObject && pObject.inUse) {
                pObject.Deposit(true);
            }
        }
    }

    /// <summary>
    /// A thrown grabbable kills the enemy it hits. Killing a rusher counts for a thrown obstacle
    /// (INFObstacle.KilledRusher).
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        if (mState != State.thrown) {
            return;
        }
        INFEnemy enemy = collision.gameObject.GetComponent<INFEnemy>();
        if (!enemy || enemy == this) {
            return;
        }
        INFPoolObject pObject = enemy.GetComponent<INFPoolObject>();
        if (pObject && !pObject.inUse) {
            return;
        }
        enemy.Die();
        if (enemy is INFEnemyRusher) {
            SendMessage("KilledRusher", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The BroadcastMessage receiver for CZ2 stickers; enemies die from it.
    /// </summary>
    protected virtual void HitBySticker() {

    }

    public virtual void myReset() {
        StopAllCoroutines();
        mState = State.idle;
        if (rigidbody) {
            rigidbody.velocity = Vector3.zero;
            rigidbody.isKinematic = mStartKinematic;
            rigidbody.useGravity = mStartGravity;
        }
    }
}
