/*
 * Turns the LBPKSpawnInfo children of this object into a fixed list of positions, rotations and
 * pool identities. The list is computed once in Start and handed out by
 * GetSpawnPlacementPositions. SetPickupCountFactor must run before Start to affect the counts, and
 * LBPKLapGroup calls it from Awake.
 */
using UnityEngine;

public struct LBPKSpawnLocale {
    public readonly Vector3 position;
    public readonly Quaternion rotation;
    public readonly LBPKPoolIdentity poolID;
    public readonly bool superOrbReplacable;

    public LBPKSpawnLocale(Vector3 pos, Quaternion rot, LBPKPoolIdentity id, bool replacable) {
        position = pos;
        rotation = rot;
        poolID = id;
        superOrbReplacable = replacable;
    }
}

public class LBPKSpawnPlacement : MonoBehaviour {
    private LBPKSpawnInfo[] spawnPlaces;
    private LBPKSpawnLocale[] spawnPlacementPositions;

    private float pickupCountFactor = 1.0f;

    private void Awake() {
        // Includes inactive children, so they still spawn unless spawnInfoEnabled is off.
        spawnPlaces = GetComponentsInChildren<LBPKSpawnInfo>(true);
    }

    private void Start() {
        RaycastHit raycastHit;
        BetterList<LBPKSpawnLocale> bList = new BetterList<LBPKSpawnLocale>();
        
        foreach (LBPKSpawnInfo spawnInfo in spawnPlaces) {
            if (spawnInfo != null && spawnInfo.transform != null) {
                if (spawnInfo.spawnCount > 0 && spawnInfo.spawnInfoEnabled) {

                    // Rounds up: spawnCount 5 with factor 0.5 gives 3.
                    int countToPlace = spawnInfo.respectSpawnFactor ? Mathf.CeilToInt(spawnInfo.spawnCount * pickupCountFactor) : spawnInfo.spawnCount;

                    for (int i = 0; i < countToPlace; i++) {
                        // Spreads points evenly with both ends included: 3 points sit at t 0, 0.5
                        // and 1, and a single point divides by 1 and sits at t 0.
                        Vector3 placePosition = spawnInfo.GetComponent<Spline>().GetPositionOnSpline((((float)i) / (countToPlace - ((countToPlace == 1) ? 0 : 1))));
                        Quaternion placeRotation = spawnInfo.transform.rotation;

                        // A height of 0 keeps the spline position. Otherwise a ray of up to 100
                        // units down the object's own down axis snaps the point to ground height
                        // plus height, and a miss keeps the spline point.
                        if (spawnInfo.height != 0.0f) {
                            if (Physics.Raycast(placePosition, -spawnInfo.transform.up, out raycastHit, 100.0f, spawnInfo.groundLayers)) {
                                placePosition = new Vector3(placePosition.x, raycastHit.point.y + spawnInfo.height, placePosition.z);

                                if (spawnInfo.rotateToGround) {
                                    // Points the forward axis along the ground normal, with the
                                    // object's forward as the up hint.
                                    placeRotation = Quaternion.LookRotation(raycastHit.normal, spawnInfo.transform.forward);
                                }
                            }
                        }
                        bList.Add(new LBPKSpawnLocale(placePosition, placeRotation, spawnInfo.spawnID, spawnInfo.superOrbReplacable));
                    }
                }
            }
        }
        spawnPlacementPositions = bList.ToArray();
    }

    public LBPKSpawnLocale[] GetSpawnPlacementPositions() {
        return spawnPlacementPositions;
    }
  
    public void SetPickupCountFactor(float factor) {
        pickupCountFactor = factor;
    }
}
