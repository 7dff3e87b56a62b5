/*
 * A reusable track piece that the module manager places in front of the player and later returns
 * to its starting pose. SetParams must run before PlaceModule or Free, because it records that
 * pose and gives each child object spline the manager's dynamic object manager. Leaving this
 * module's trigger reports it to the manager, which then frees the module exited before it.
 */
using UnityEngine;

public class GRCZ2Module : MonoBehaviour {
	public bool isActive { get; private set; }
	
	private GRCZ2ModuleManager manager;
	
	private GRObjectSpline[] objectSplines;
	
	public Transform nextPosition;
	
	private Vector3 initialPosition = Vector3.zero;
	private Quaternion initialRotation = Quaternion.identity;
	
	void Awake() {
		if(objectSplines == null) {
			// get all objectSplines in children
			objectSplines = GetComponentsInChildren<GRObjectSpline>();
		}
	}
	
	public void SetParams(GRCZ2ModuleManager moduleManager) {
		initialPosition = transform.position;
		initialRotation = transform.rotation;
		
		manager = moduleManager;
		
		// if objectsplines havent been found yet, look for them now
		if(objectSplines == null) {
			// get all objectSplines in children
			objectSplines = GetComponentsInChildren<GRObjectSpline>();
		}
		
		// set up objectSplines
		foreach(GRObjectSpline objectSpline in objectSplines) {
			objectSpline.SetUp(manager.dynamicObjectManager);
		}
	}
	
	void OnTriggerExit() {
		manager.DoExit(this);
	}
	
	public Transform PlaceModule(Transform targetTransform) {
		isActive = true;
		
		gameObject.SetActive(true);
		transform.position = targetTransform.position;
		transform.rotation = targetTransform.rotation;
		
		foreach(GRObjectSpline objectSpline in objectSplines) {
			objectSpline.Spawn();	
		}
		
		// The returned transform is where the manager places the next module, so pieces are
		// chained end to end.
		return nextPosition;
	}
	
	public void Free() {
		isActive = false;
		
		gameObject.SetActive(false);
		transform.position = initialPosition;
		transform.rotation = initialRotation;

		foreach(GRObjectSpline objectSpline in objectSplines) {
			objectSpline.Free();	
		}
	}
}
