/*
 * Spaces spawnCount placements evenly along a spline in Start, optionally drops each one onto the
 * ground below, and stores them relative to this transform. Spawn then takes one object per
 * placement from the manager given by SetUp and activates it at the placement's current world
 * position. Free returns only the objects still owned here.
 */
using UnityEngine;

[RequireComponent(typeof(Spline))]
public class GRObjectSpline : MonoBehaviour {
	public bool spawningCrystals;

	[SerializeField]
	GRPoolIdentity identity;
	public int spawnCount;

	[SerializeField]
	float height;

	[SerializeField]
	bool rotateToGround;

	[SerializeField]
	LayerMask groundLayers;

	Spline spline;

	GRDynamicObjectManager objectManager;

	GRSpawnLocale[] spawnPlacementPositions;

	GRDynamicObjectBase[] dynamicLevelObjects;

	void Start() {
		spline = GetComponent<Spline>();

		BetterList<GRSpawnLocale> newSpawnPlacementList = new BetterList<GRSpawnLocale>();

		RaycastHit hit;

		if(spawnCount > 0) {
			for(int i = 0; i < spawnCount; i++) {
				// The parameter runs from 0 to 1: spawnCount 5 gives 0, 0.25, 0.5, 0.75 and 1, and
				// a single spawn sits at 0.
				Vector3 splinePosition = spline.GetPositionOnSpline((float)i / (float)(spawnCount - (spawnCount == 1 ? 0 : 1)));
				// Kept in local space so the placements follow the module when it moves.
				Vector3 newPosition = transform.InverseTransformPoint(splinePosition);
				Quaternion newRotation = transform.localRotation;

				// A height of zero skips the raycast. Otherwise, a ground hit within 100 units
				// below puts the point height units above the ground.
				if(height != 0 && Physics.Raycast(splinePosition, -transform.up, out hit, 100, groundLayers)) {
					newPosition = transform.InverseTransformPoint(new Vector3(splinePosition.x, hit.point.y + height, splinePosition.z));

					if(rotateToGround) {
						newRotation = Quaternion.LookRotation(hit.normal, transform.forward);
					}
				}

				newSpawnPlacementList.Add(new GRSpawnLocale(newPosition, newRotation, identity));
			}
		}

		spawnPlacementPositions = newSpawnPlacementList.ToArray();

		dynamicLevelObjects = new GRDynamicObjectBase[spawnPlacementPositions.Length];
	}

	public void SetUp(GRDynamicObjectManager manager) {
		objectManager = manager;
	}

	public void Spawn() {
		for(int i = 0; i < spawnPlacementPositions.Length; i++) {
			dynamicLevelObjects[i] = objectManager.GetObject(identity);

			if(dynamicLevelObjects[i] != null) {
				dynamicLevelObjects[i].SetOwner(this);

				dynamicLevelObjects[i].ActivatePickup(transform.TransformPoint(spawnPlacementPositions[i].position), spawnPlacementPositions[i].rotation);
			}
		}
	}

	public void Free() {
		for(int i = 0; i < spawnPlacementPositions.Length; i++) {
			// A picked-up object loses its owner, so an object reused elsewhere is not pulled
			// back.
			if(dynamicLevelObjects[i] != null && dynamicLevelObjects[i].owner == this) {
				dynamicLevelObjects[i].DeactivatePickup();
				dynamicLevelObjects[i] = null;
			}
		}
	}

	void OnDrawGizmosSelected() {
		if(Application.isPlaying) {
			foreach(GRSpawnLocale pos in spawnPlacementPositions) {
				Gizmos.DrawWireSphere(transform.TransformPoint(pos.position), 1);
			}
		}
	}
}
