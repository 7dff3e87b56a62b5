/*
 * Any trigger entry calls PickedUp without the collider, whichever collider caused it.
 */
using UnityEngine;

public class LBPKPickupNontargeted : LBPKDynamicObjectBase {
    private void OnTriggerEnter() {
        PickedUp();
    }
}
