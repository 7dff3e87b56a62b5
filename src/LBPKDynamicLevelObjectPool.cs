/*
 * Keeps a set of instances of one prefab, created in Awake as children of this object and hidden
 * through DeactivatePickup. GetObject hands out the first instance not currently enabled and grows
 * the pool by one when none is free. ResetPool hides every instance at the origin, which
 * LBPKDynamicObjectManager does before each placement pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class LBPKDynamicLevelObjectPool : MonoBehaviour {
	public LBPKDynamicObjectBase objectPrefab;
	public int pooledNumber = 10;

	private LBPKDynamicObjectBase[] objectPool;

	void Awake() {
		BetterList<LBPKDynamicObjectBase> bList = new BetterList<LBPKDynamicObjectBase>();
		
		for (int i = 0; i < pooledNumber; i++) {
            LBPKDynamicObjectBase pooledObject = Instantiate(objectPrefab, Vector3.zero, Quaternion.identity) as LBPKDynamicObjectBase;
            pooledObject.transform.parent = transform;
            pooledObject.DeactivatePickup();
            bList.Add(pooledObject);
        }

        objectPool = bList.ToArray();
	}

    /// <summary>
    /// The returned object is not marked as taken: the caller must ActivatePickup it, or the next
    /// call returns the same one.
    /// </summary>
    public LBPKDynamicObjectBase GetObject() {
        foreach (LBPKDynamicObjectBase obj in objectPool)
        {
            if (!obj.isEnabled)
            {
                return obj;
            }
        }
        Debug.LogWarning("POOL LIMIT EXCEEDED, ADD MORE OBJECTS! INSTANTIATING FIX OBJECT: " + objectPrefab.name);
        List<LBPKDynamicObjectBase> newObjectPoolList = new List<LBPKDynamicObjectBase>();
        newObjectPoolList.AddRange(objectPool);
        LBPKDynamicObjectBase newObj = Instantiate(objectPrefab, Vector3.zero, Quaternion.identity) as LBPKDynamicObjectBase;
        newObj.transform.parent = transform;
        newObj.DeactivatePickup();
        newObjectPoolList.Add(newObj);
        // The array is rebuilt with one extra entry, so repeated overflow grows the pool one
        // object at a time.
        objectPool = newObjectPoolList.ToArray();
        return newObj;
    }

    public void ResetPool() {
        foreach (LBPKDynamicObjectBase obj in objectPool)
        {
            obj.transform.position = Vector3.zero;
            obj.DeactivatePickup();
        }
    }
}
