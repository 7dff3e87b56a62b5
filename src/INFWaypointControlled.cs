/*
 * Moves an object along a list of world points with eased acceleration. It stops at each
 * intermediate point to let its rocketGuy shoot, and returns itself to its pool after the last
 * point. SetWaypoints must run before movement starts, since Update indexes the array;
 * BeginMovement then picks the first target. Motion also needs isActive, which follows INFGame's
 * activate and deactivate events through the usual two-stage subscription.
 */
using UnityEngine;

public class INFWaypointControlled : MonoBehaviour {

    [SerializeField]
    private float speed = 5f;
    [SerializeField]
    private float escapeSpeed = 2f;
    [SerializeField]
    private float distanceThreshold = 1f;
    [SerializeField]
    private float stopDistanceThreshold = 0.4f;
    [SerializeField]
    private float acceleration = 18f;
    [SerializeField]
    private float speedThreshold = 0.2f;
    [SerializeField]
    private float waitTime = 0.5f;

    public bool spawnAsMoving;

    [SerializeField]
    private INFEnemyAppache rocketGuy;

    /// <summary>
    /// Index 0 is the object's own position when SetWaypoints ran; the rest are snapshots of the
    /// given transforms.
    /// </summary>
    private Vector3[] waypoints;
    private int targetWaypoint = -1;
    private Vector3 currentSpeed = Vector3.zero;
    private bool canMove;
    private bool isActive;

    private void Awake() {
        INFGame.onInitialize += this.Initialize;
        INFGame.onDeinitialize += this.Deinitialize;
    }

    private void OnDestroy() {
        INFGame.onInitialize -= this.Initialize;
        INFGame.onDeinitialize -= this.Deinitialize;
        this.Deinitialize();
    }

    private void Initialize() {
        INFGame.onActivateGame += this.Activate;
        INFGame.onDeactivateGame += this.Deactivate;
    }

    private void Deinitialize() {
        INFGame.onActivateGame -= this.Activate;
        INFGame.onDeactivateGame -= this.Deactivate;
    }

    private void Activate() {
        this.isActive = true;
    }

    private void Deactivate() {
        this.isActive = false;
    }

    public void BeginMovement() {
        if (this.spawnAsMoving) {
            // Index 0 is the starting point, so spawnAsMoving skips going back to it.
            this.targetWaypoint = 1;
        } else {
            this.targetWaypoint = 0;
        }

        this.SetCanMove(true);
    }

    private void Update() {
        if (!this.canMove || !this.isActive) {
            return;
        }

        float distance = Vector3.Distance(this.transform.position, waypoints[targetWaypoint]);

        if (distance > this.stopDistanceThreshold) {
            if (distance > this.distanceThreshold) {
                // Beyond distanceThreshold, the desired velocity has full speed toward the target,
                // and the last point uses escapeSpeed instead. Velocity changes by at most
                // acceleration × deltaTime per frame, e.g. 18 × 0.02 = 0.36.
                this.currentSpeed = Vector3.MoveTowards(currentSpeed, (waypoints[targetWaypoint] - this.transform.position).normalized * (targetWaypoint == waypoints.Length - 1 ? this.escapeSpeed : this.speed), this.acceleration * Time.deltaTime);
            } else {
                // Within distanceThreshold, the desired velocity is the offset itself, capped at
                // the speed, so the object slows near the point: 0.8 away with speed 5, it aims
                // for 0.8 per second.
                this.currentSpeed = Vector3.MoveTowards(currentSpeed, Vector3.ClampMagnitude(waypoints[targetWaypoint] - this.transform.position, targetWaypoint == waypoints.Length - 1 ? this.escapeSpeed : this.speed), this.acceleration * Time.deltaTime);
            }

            this.transform.Translate(currentSpeed * Time.deltaTime, Space.World);
            distance = Vector3.Distance(this.transform.position, waypoints[targetWaypoint]);
        } else {
            // Arrival means being within stopDistanceThreshold. currentSpeed is kept, so movement
            // resumes with the velocity it had.
            this.targetWaypoint++;

            if (this.targetWaypoint > this.waypoints.Length - 1) {
                INFPoolObject pObject = this.GetComponent<INFPoolObject>();
                if (pObject && pObject.inUse) {
                    pObject.Deposit(false);
                }
            } else {
                this.rocketGuy.SetCanShoot(true);

                // Each intermediate point halts movement until something calls SetCanMove(true)
                // again.
                this.canMove = false;
            }
        }
    }

    public void SetWaypoints(Transform[] waypointTransforms) {
        // Example: two transforms give three points, the current position followed by each
        // transform's position.
        this.waypoints = new Vector3[waypointTransforms.Length + 1];
        for (int i = 0; i < this.waypoints.Length; i++) {
            if (i == 0) {
                this.waypoints[i] = this.transform.position;
            } else {
                this.waypoints[i] = waypointTransforms[i - 1].position;
            }
        }
    }

    public void SetCanMove(bool canMoveState) {
        this.canMove = canMoveState;
    }

    public bool GetCanMove() {
        return this.canMove;
    }

    public void MyReset() {
        this.canMove = false;
        // Waypoints are kept, and BeginMovement must run again before movement resumes.
        this.targetWaypoint = -1;
        this.currentSpeed = Vector3.zero;
    }
}
