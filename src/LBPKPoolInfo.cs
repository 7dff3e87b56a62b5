/*
 * Serializable pairing of a pool identity with its level object pool.
 */
using UnityEngine;

[System.Serializable]
public class LBPKPoolInfo
{
    public LBPKPoolIdentity identity;
    public LBPKDynamicLevelObjectPool pool;
}
