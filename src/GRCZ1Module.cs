/*
 * One track piece that the module manager places and frees in a loop. PlaceModule activates it at
 * a given transform, spawns objects along its object splines, and returns nextPosition so the next
 * piece attaches there. Free hides it, moves it back to where SetParams found it, and returns its
 * spline objects.
 */
using UnityEngine;

public class GRCZ1Module : MonoBehaviour {
	public Transform nextPosition;

	GRCZ1ModuleManager manager;
	GRObjectSpline[] objectSplines;

	Vector3 initialPosition = Vector3.zero;
	Quaternion initialRotation = Quaternion.identity;

	public bool isActive { get; private set; }

	void Awake() {
		if(objectSplines == null) {
			objectSplines = GetComponentsInChildren<GRObjectSpline>();
		}
	}

	public void SetParams (GRCZ1ModuleManager moduleManager) {
		initialPosition = transform.position;
		initialRotation = transform.rotation;

		manager = moduleManager;

		// A module found while inactive has not run Awake yet, so the splines are gathered here as
		// well.
		if(objectSplines == null) {
			objectSplines = GetComponentsInChildren<GRObjectSpline>();
		}

		foreach(GRObjectSpline spline in objectSplines) {
			spline.SetUp(manager.dynamicObjectManager);
		}
	}

	void OnTriggerExit () {
		manager.DoExit(this);
	}

	public Transform PlaceModule (Transform targetTransform) {
		isActive = true;

		gameObject.SetActive(true);
		transform.position = targetTransform.position;
		transform.rotation = targetTransform.rotation;

		foreach(GRObjectSpline spline in objectSplines) {
			spline.Spawn();
		}

		return nextPosition;
	}

	public void Free () {
		isActive = false;

		gameObject.SetActive(false);

		transform.position = initialPosition;
		transform.rotation = initialRotation;

		foreach(GRObjectSpline spline in objectSplines) {
			spline.Free();
		}
	}
}
