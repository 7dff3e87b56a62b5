/*
 * Maps pool identities to pools from the inspector list and hands out one object per request. It
 * returns null when the pool is missing, or when the pool needs super orbs that are not unlocked;
 * callers skip null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GRDynamicObjectManager : MonoBehaviour {
	public GRPoolInfo[] poolIDList;

	Dictionary<GRPoolIdentity, GRDynamicLevelObjectPool> poolDictionary = new Dictionary<GRPoolIdentity, GRDynamicLevelObjectPool>();

	void Awake () {
		poolDictionary.Clear();

		foreach(GRPoolInfo poolInfo in poolIDList) {
			if(poolInfo.pool != null) {
				poolDictionary.Add(poolInfo.identity, poolInfo.pool);
			}
		}
	}

	public GRDynamicObjectBase GetObject (GRPoolIdentity identity) {
		if(poolDictionary.ContainsKey(identity)) {
			if(poolDictionary[identity].needsUnlock && !TokenManager.instance.superOrbsUnlocked) {
				return null;
			}
			return poolDictionary[identity].GetObject();
		} else {
			Debug.LogError("POOL MISSING: " + identity.ToString());
			return null;
		}
	}
}
