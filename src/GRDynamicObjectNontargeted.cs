/*
 * Any trigger contact runs the parameterless PickedUp, ignoring what touched it.
 */
using UnityEngine;

public class GRDynamicObjectNontargeted : GRDynamicObjectBase {
	void OnTriggerEnter () {
		PickedUp();
	}
}
