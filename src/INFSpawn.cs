using UnityEngine;

/// <summary>
/// Spawn point in a level module. Spawn withdraws an object from the pool named poolName and places
/// it at this transform; Despawn returns it. A rusher gets this point's spline, a waypoint flyer
/// its waypoints, and a pickup waits from now on for the player to come into range.
/// </summary>
public class INFSpawn : MonoBehaviour {

    [SerializeField]
    protected string poolName;
    [SerializeField]
    private Spline spline;
    [SerializeField]
    private Transform[] waypoints;

    protected INFPoolObject mSpawned;

    public virtual void Spawn() {
        mSpawned = null;
        INFPool pool = INFPoolManager.instance.GetPool(poolName);
        if (!pool) {
            return;
        }
        INFPoolObject pObject = pool.Withdraw();
        if (!pObject) {
            return;
        }
        pObject.transform.position = transform.position;
        pObject.transform.rotation = transform.rotation;
        mSpawned = pObject;

        INFPickup pickup = pObject.GetComponent<INFPickup>();
        if (pickup) {
            pickup.StartMove();
        }
        INFEnemyRusher rusher = pObject.GetComponent<INFEnemyRusher>();
        if (rusher && spline) {
            rusher.spline = spline;
        }
        // The flyer's first waypoint is where it stands now, so it is set after placing it.
        INFWaypointControlled flyer = pObject.GetComponent<INFWaypointControlled>();
        if (flyer && waypoints != null) {
            flyer.SetWaypoints(waypoints);
            if (flyer.spawnAsMoving) {
                flyer.BeginMovement();
            }
        }
    }

    /// <summary>
    /// Returns the spawned object unless it already went back, e.g. killed.
    /// </summary>
    public void Despawn() {
        if (mSpawned && mSpawned.inUse) {
            mSpawned.Deposit(false);
        }
        mSpawned = null;
    }
}
