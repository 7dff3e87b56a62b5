using UnityEngine;

/// <summary>
/// Pooled rocket fired by enemies. It homes in on its target and, on reaching it, explodes and hurts
/// the player. Grabbed and thrown back, it flies free and kills the enemy it hits.
/// </summary>
public class INFRocket : INFGrabbable {

    public Transform target;

    [SerializeField]
    private float speed = 15f;
    [SerializeField]
    private float hitDistance = 1f;
    [SerializeField]
    private float damage = 10f;
    [SerializeField]
    private string explosionPoolName = "ElectrosplosionPool";

    private bool mFlying;
    private GameObject mCreator;

    /// <summary>
    /// Rockets still out when a run ends go back to their pool, so a restart starts clear.
    /// </summary>
    protected override void myAwake() {
        base.myAwake();
        INFGame.onGameEnd += GameEnd;
    }

    protected override void myOnDestroy() {
        base.myOnDestroy();
        INFGame.onGameEnd -= GameEnd;
    }

    void GameEnd() {
        INFPoolObject pObject = GetComponent<INFPoolObject>();
        if (pObject && pObject.inUse) {
            pObject.Deposit(false);
        }
        myReset();
    }

    /// <summary>
    /// Starts a flight from startPosition toward target; creator is the enemy that fired it.
    /// </summary>
    public void Throw(Vector3 startPosition, Transform target, GameObject creator) {
        myReset();
        this.target = target;
        mCreator = creator;
        transform.position = startPosition;
        transform.LookAt(target.position);
        mFlying = true;
    }

    void Update() {
        if (!mFlying || mState != State.idle) {
            return;
        }
        transform.LookAt(target.position);
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target.position) <= hitDistance) {
            mFlying = false;
            INFGameVariables.instance.player.TakeDamage(damage);
            Explode();
        }
    }

    void Explode() {
        INFPool explosionPool = INFPoolManager.instance.GetPool(explosionPoolName);
        if (explosionPool) {
            INFPoolObject poolObject = explosionPool.Withdraw();
            if (poolObject) {
                INFExplosion explosion = poolObject.GetComponent<INFExplosion>();
                if (explosion) {
                    explosion.transform.position = transform.position;
                    explosion.StartPlaying();
                }
            }
        }
        INFPoolObject pObject = GetComponent<INFPoolObject>();
        if (pObject && pObject.inUse) {
            pObject.Deposit(true);
        }
    }

    public override void myReset() {
        base.myReset();
        mFlying = false;
    }
}
