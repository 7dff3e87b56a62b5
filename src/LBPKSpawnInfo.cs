/*
 * Describes one run of spawns along its Spline: the pool to draw from, how many, and optional
 * ground snapping at a height; LBPKSpawnPlacement reads these fields.
 */
using UnityEngine;

[RequireComponent(typeof(Spline))]
public class LBPKSpawnInfo : MonoBehaviour {
    public LBPKPoolIdentity spawnID;
    public int spawnCount;

    public float height;
    public bool rotateToGround;
    public LayerMask groundLayers;

    public bool superOrbReplacable;

    public bool spawnInfoEnabled = true;
    public bool respectSpawnFactor = true;

    public Spline spline { get; private set; }

    private void Awake() {
        spline = GetComponent<Spline>();
    }
}
