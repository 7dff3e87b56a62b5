/*
 * Places pickups for each lap. Awake maps each pool identity to its pool; initialization then
 * subscribes PlacePickups to LBPKCheckpointManager.onLapFinished. Each call hides every pooled
 * object, picks the lap group for the completed lap count and fills it from the pools.
 * Deinitialization and OnDestroy unsubscribe again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LBPKDynamicObjectManager : MonoBehaviour {
    public LBPKPoolInfo[] poolIDList;

    public LBPKLapGroup[] lapGroups;

    private LBPKDynamicObjectBase[] pickups;
    private Dictionary<LBPKPoolIdentity, LBPKDynamicLevelObjectPool> poolDictionary = new Dictionary<LBPKPoolIdentity, LBPKDynamicLevelObjectPool>();

    public float superOrbReplaceChance = 0.1f;
    public LBPKPoolIdentity superOrbIdentity = LBPKPoolIdentity.SuperSpecial;

    private void Awake() {
        poolDictionary.Clear();
        foreach (LBPKPoolInfo poolInfo in poolIDList) {
            // Dictionary.Add throws on a duplicate key, so each entry in poolIDList needs its own
            // identity.
            poolDictionary.Add(poolInfo.identity, poolInfo.pool);
        }
       
        LBPKGame.onInitialize += Initialize;
        LBPKGame.onDeinitialize += Deinitialize;
    }

    private void OnDestroy() {
        LBPKGame.onInitialize -= Initialize;
        LBPKGame.onDeinitialize -= Deinitialize;
        Deinitialize();
    }

    private void Initialize() {
        LBPKCheckpointManager.onLapFinished += PlacePickups;
    }

    private void Deinitialize() {
        LBPKCheckpointManager.onLapFinished -= PlacePickups;
    }

    private void PlacePickups(int completedLaps) {
        foreach (LBPKPoolInfo poolInfo in poolIDList) {
            poolInfo.pool.ResetPool();
        }

        // Laps past the last group reuse it: with three groups, completedLaps 5 becomes 2.
        if (completedLaps >= lapGroups.Length)
            completedLaps = lapGroups.Length - 1;

        for (int i = 0; i < lapGroups[completedLaps].placements.Length; i++) {
            // Each slot picks one of its variants at random; the integer upper bound is exclusive.
            int randomPlacementIndex = Random.Range(0, lapGroups[completedLaps].placements[i].Length);
            foreach (LBPKSpawnLocale spawn in lapGroups[completedLaps].placements[i][randomPlacementIndex].GetSpawnPlacementPositions()) {
                
                // With the default 0.1, a replaceable spot becomes a super orb about one time in
                // ten, and only once super orbs are unlocked.
                if (spawn.superOrbReplacable && TokenManager.instance.superOrbsUnlocked && Random.value <= superOrbReplaceChance)
                {
                    poolDictionary[superOrbIdentity].GetObject().ActivatePickup(spawn.position, spawn.rotation);
                }
                else
                {
                    poolDictionary[spawn.poolID].GetObject().ActivatePickup(spawn.position, spawn.rotation);
                }                
            }
        }
    }
}
