/*
 * A pooled sticker that, while the CZ2 game is active and its pool object is in use, keeps its
 * face turned toward the player and copies any movement of a followed transform. It returns itself
 * to the pool once the player is more than removeDistance away. The event wiring matches the
 * thrower: Awake hooks initialize and deinitialize, and Initialize hooks activate and deactivate.
 * SetFollow records a baseline that Update then compares against each frame, and LimitedRotate
 * adds a random roll when the sticker is thrown.
 */
using UnityEngine;

public class INFCZ2Sticker : MonoBehaviour {
    [SerializeField] private float removeDistance;
    [SerializeField] private float randomRotation;

    bool mActive = false;
    Transform mPlayer;
    INFPoolObject mPoolLink;

    Transform mFollow;
    Vector3 mOldPos;
    Vector3 mOldEulerRotation;

    void Awake() {
        INFCZ2Game.onInitialize += Initialize;
        INFCZ2Game.onDeinitialize += Deinitialize;
    }

    void OnDestroy() {
        INFCZ2Game.onInitialize -= Initialize;
        INFCZ2Game.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    private void Initialize() {
        INFCZ2Game.onActivateGame += Activate;
        INFCZ2Game.onDeactivateGame += DeActivate;
    }

    private void Deinitialize() {
        INFCZ2Game.onActivateGame -= Activate;
        INFCZ2Game.onDeactivateGame -= DeActivate;
    }

    private void Activate() {
        mActive = true;
    }

    private void DeActivate() {
        mActive = false;
    }

    void Update() {
        if (!mActive) {
            return;
        }

        // The pool link is looked up once, on the first active frame, and cached.
        if (!mPoolLink) {
            mPoolLink = GetComponent<INFPoolObject>();
            if (!mPoolLink) {
                Debug.LogError(name + " has no INFPoolObject");
            }
        }

        // Stickers sitting unused in the pool do nothing further.
        if (!mPoolLink.inUse) {
            return;
        }

        // The player transform is fetched lazily and then cached.
        if (!mPlayer) {
            mPlayer = INFGameVariables.instance.playerTransform;
        }

        FacePlayerGeneralDirection();

        if (mFollow) {
            Debug.Log(mFollow.position);
            // Only the change since the last frame is applied. If the followed object moves from
            // (0,0,0) to (0,1,0), the sticker moves up by 1 and keeps its offset. Rotation changes
            // are added to the sticker's own Euler angles and do not orbit it around the followed
            // object.
            Vector3 posDif = mFollow.position - mOldPos;
            Vector3 rotDif = mFollow.localEulerAngles - mOldEulerRotation;

            transform.position += posDif;

            transform.localEulerAngles += rotDif;

            mOldPos = mFollow.position;
            mOldEulerRotation = mFollow.localEulerAngles;
        }

        if (Vector3.Distance(mPlayer.position, transform.position) > removeDistance) {

            //remove sticker
            mFollow = null;
            if (mPoolLink && mPoolLink.inUse) {
                Debug.Log("To far from player depositing sticker");
                mPoolLink.Deposit(false);
            } else if (mPoolLink) {
                Debug.LogWarning("Trying to deposit allready deposited " + name);
            }
        }
    }

    void FacePlayerGeneralDirection() {
        Vector3 revDir = (mPlayer.position - transform.position);
        // revDir points from the sticker to the player, and outline is forward projected onto that
        // direction. If forward points away from the player, the projection is opposite to revDir
        // and the sum gets shorter, so the sticker flips 180 degrees about its local X axis. For
        // example, revDir (0,0,5) and forward (0,0,-1) give a sum of length 4, which is less than
        // 5, so it flips. A forward at right angles projects to zero and never flips.
        Vector3 outline = Vector3.Project(transform.forward, revDir);
        if ((revDir + outline).magnitude < revDir.magnitude) {
            transform.localEulerAngles += Vector3.right * 180f;
        }
    }

    public void SetFollow(Transform follow) {
        mFollow = follow;
        mOldPos = mFollow.transform.position;
        mOldEulerRotation = mFollow.transform.localEulerAngles;
    }

    public void LimitedRotate() {
        // Rolls about local Z by a uniform amount in [-randomRotation, randomRotation]; a value of
        // 30 gives up to ±30 degrees.
        transform.localEulerAngles += Vector3.forward * Random.Range(-randomRotation,randomRotation);
    }
}
