/*
 * Spawns pickups from a pool during the CZ1 game, at a point that wanders around the lower half of
 * an ellipse. Every changeOffsetTime seconds, a new random target on the lower ellipse is chosen
 * and spawnTarget is moved there. Every spacing seconds, spawnPoint is placed part of the way from
 * the old target to the new one, projected back onto the ellipse, and a pickup is withdrawn there.
 * Awake calls ChangeOffsetTarget twice. The first call gives offset a starting target, and the
 * second leaves oldOffset and offsetTarget as a valid pair before the first interpolation.
 */
using UnityEngine;

public class INFCZPickUpSpawner : MonoBehaviour {
    [SerializeField] private float spacing;
    [SerializeField] private float circleSizeX;
    [SerializeField] private float circleSizeY;
    [SerializeField] private float offsetCircleY;

    [SerializeField] private INFPool pickupPool;

    [SerializeField] private float changeOffsetTime;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private Transform spawnTarget;

    bool mActive = false;
    float spacingTimer;
    float offsetTimer;
    Vector2 oldOffset, offsetTarget;
    Vector2 offset;

    void Awake() {
        INFCZ1Game.onInitialize += Initialize;
        INFCZ1Game.onDeinitialize += Deinitialize;

        ChangeOffsetTarget();
        offset = offsetTarget;
        ChangeOffsetTarget();
    }

    void OnDestroy() {
        INFCZ1Game.onInitialize -= Initialize;
        INFCZ1Game.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    private void Initialize() {
        INFCZ1Game.onActivateGame += Activate;
        INFCZ1Game.onDeactivateGame += Deactivate;

        // Reset on every initialize, so the first spawn and the first target change each wait a
        // full interval.
        spacingTimer = spacing;
        offsetTimer = changeOffsetTime;
    }

    private void Deinitialize() {
        INFCZ1Game.onActivateGame -= Activate;
        INFCZ1Game.onDeactivateGame -= Deactivate;
    }

    private void Activate() {
        mActive = true;
    }

    private void Deactivate() {
        mActive = false;
    }

    void Update() {
        if (!mActive) {
            return;
        }

        offsetTimer -= Time.deltaTime;
        if (offsetTimer <= 0f) {
            // Adding the interval instead of assigning it keeps any overshoot, so the average
            // period stays at changeOffsetTime.
            offsetTimer += changeOffsetTime;
            ChangeOffsetTarget();
        }

        spacingTimer -= Time.deltaTime;
        if (spacingTimer <= 0f) {
            UpdateOffset();
            spacingTimer += spacing;
            SpawnPickup();
        }
    }

    void ChangeOffsetTarget() {
        oldOffset = offsetTarget;
        offsetTarget = Random.insideUnitCircle;
        // Mirrored so that targets lie only on the lower half (y <= 0).
        if (offsetTarget.y > 0f) {
            offsetTarget.y *= -1f;
        }
        // Normalizing puts the point on the unit circle, and the scaling stretches it onto an
        // ellipse with radii circleSizeX and circleSizeY, centred offsetCircleY above the parent.
        offsetTarget.Normalize();
        offsetTarget.x *= circleSizeX;
        offsetTarget.y *= circleSizeY;

        spawnTarget.localPosition = new Vector3(offsetTarget.x, offsetTarget.y + offsetCircleY, 0f);
    }

    void UpdateOffset() {
        // The fraction is the time elapsed in the current target period. With changeOffsetTime 4
        // and offsetTimer 1, it is (4-1)/4 = 0.75, so the point lies 75% of the way from old to
        // new. A straight-line blend cuts through the ellipse, so the result is normalized and
        // rescaled back onto its rim.
        offset = oldOffset + (offsetTarget - oldOffset) * ((changeOffsetTime - offsetTimer) / changeOffsetTime);

        if (offset.y > 0f) {
            offset.y *= -1f;
        }
        offset.Normalize();
        offset.x *= circleSizeX;
        offset.y *= circleSizeY;

        spawnPoint.localPosition = new Vector3(offset.x, offset.y + offsetCircleY, 0f);
    }

    void SpawnPickup() {
        INFPoolObject pickUp = pickupPool.Withdraw();
        // An empty pool skips this spawn, but the spacing timer has already advanced.
        if (pickUp) {
            pickUp.transform.position = spawnPoint.position;
        }
    }
 }
