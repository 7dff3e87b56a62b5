/*
 * Trigger contact passes the touching collider on to PickedUp(Collider).
 */
using UnityEngine;

public class GRDynamicObjectTargeted : GRDynamicObjectBase {
	void OnTriggerEnter (Collider other) {
		PickedUp(other);
	}
}
