/*
 * Passes the entering collider to PickedUp(Collider), which subclasses override to act on it.
 */
using UnityEngine;

public class LBPKPickupTargeted : LBPKDynamicObjectBase {
    private void OnTriggerEnter(Collider other) {
        PickedUp(other);
    }
}
