/*
 * Groups the spawn placements for one lap. Awake turns each direct child of
 * dynamicObjectPositionsRoot into one slot holding every LBPKSpawnPlacement beneath it as
 * alternatives, and passes pickupCountFactor to each placement before its Start uses it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LBPKLapGroup : MonoBehaviour {
    public Transform dynamicObjectPositionsRoot;
    public float pickupCountFactor = 1.0f;

	private void Awake() {
        BetterList<LBPKSpawnPlacement[]> bList = new BetterList<LBPKSpawnPlacement[]>();
        foreach (Transform t in dynamicObjectPositionsRoot) {
            LBPKSpawnPlacement[] placements = t.GetComponentsInChildren<LBPKSpawnPlacement>();
            foreach (LBPKSpawnPlacement placement in placements) {
                placement.SetPickupCountFactor(pickupCountFactor);
            }
            bList.Add(t.GetComponentsInChildren<LBPKSpawnPlacement>());
        }

        placements = bList.ToArray();
    }

    public LBPKSpawnPlacement[][] placements { get; private set; }

    private IEnumerator Start() {
        yield return null;

        // The group is hidden after one frame, once its placements' Start has computed their
        // positions.
        gameObject.SetActive(false);
    }
}
