/*
 * Holds copies of one prefab, created hidden in Awake and handed out while they are not enabled.
 * GetObject does not mark an object as taken, so the caller must activate it before asking again,
 * or the same object comes back. When every copy is in use, the pool grows by one and logs a
 * warning.
 */
using UnityEngine;

public class GRDynamicLevelObjectPool : MonoBehaviour {
	public GRDynamicObjectBase objectPrefab;
	public int pooledNumber = 10;

	public bool needsUnlock;

	GRDynamicObjectBase[] objectPool;

	void Awake () {
		BetterList<GRDynamicObjectBase> newObjectPool = new BetterList<GRDynamicObjectBase>();

		for(int i = 0; i < pooledNumber; i++) {
			GRDynamicObjectBase newObject = Instantiate(objectPrefab, Vector3.zero, Quaternion.identity) as GRDynamicObjectBase;
			newObject.transform.parent = transform;
			newObject.DeactivatePickup();
			newObjectPool.Add(newObject);
		}

		objectPool = newObjectPool.ToArray();
	}

	public GRDynamicObjectBase GetObject() {
		foreach(GRDynamicObjectBase pooledObject in objectPool) {
			if(!pooledObject.isEnabled) {
				return pooledObject;
			}
		}

		Debug.LogWarning("POOL LIMIT EXCEEDED, ADD MORE OBJECTS! INSTANTIATING FIX OBJECT: " + objectPrefab.name);

		// Builds a new list and array because the array has a fixed size; with pooledNumber 10 and
		// all copies in use, the pool becomes 11.
		BetterList<GRDynamicObjectBase> newObjectPool = new BetterList<GRDynamicObjectBase>();

		foreach(GRDynamicObjectBase pooledObject in objectPool) {
			newObjectPool.Add(pooledObject);
		}

		GRDynamicObjectBase newObject = Instantiate(objectPrefab, Vector3.zero, Quaternion.identity) as GRDynamicObjectBase;
		newObject.transform.parent = transform;
		newObject.DeactivatePickup();
		newObjectPool.Add(newObject);

		objectPool = newObjectPool.ToArray();

		return newObject;
	}

	public void ResetPool () {
		foreach(GRDynamicObjectBase pooledObject in objectPool) {
			pooledObject.transform.position = Vector3.zero;
			pooledObject.DeactivatePickup();
		}
	}
}
