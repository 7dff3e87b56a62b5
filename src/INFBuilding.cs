/*
 * Builds a building in the editor from randomly chosen prefab parts: one ground floor, a random
 * number of middle floors and one roof. Each part is placed at the end transform of the part
 * before it. The parts go under a new "currentBuild" child that replaces any earlier one. The box
 * collider is then stretched to the stacked height, and the parts are combined into merged meshes.
 */
using UnityEngine;

public class INFBuilding : MonoBehaviour {

    [SerializeField]
    private INFBuildingModule roof;
    [SerializeField]
    private INFBuildingModule middleFloors;
    [SerializeField]
    private INFBuildingModule groundFloor;

    private INFBuildingPart mRoof;
    private INFBuildingPart[] mMiddleFloors;
    private INFBuildingPart mGroundFloor;

    private GameObject currentBuild;

    [SerializeField]
    private int minNumberOfMiddleFloors = 3;
    [SerializeField]
    private int maxNumberOfMiddleFloors = 3;

	// Use this for initialization
	void Awake () {
	
	}

    [ContextMenu("Build")]
    public void Build() {
        // currentBuild is not serialized, so an earlier build is found by its child name and
        // replaced rather than duplicated.
        if (!currentBuild) {
            Transform build = transform.FindChild("currentBuild");
            if (build) {
                currentBuild = build.gameObject;
            }
        }
        
        if (currentBuild) {
            DestroyImmediate(currentBuild);
        }

        currentBuild = new GameObject("currentBuild");
        currentBuild.transform.parent = transform;

        // Hides every renderer under this object; only the newly placed parts are re-enabled
        // below.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in renderers) {
            rend.enabled = false;
        }

        Vector3 pos = transform.position;

        INFBuildingPart part = groundFloor.possibleParts[Random.Range(0, groundFloor.possibleParts.Length)];
        mGroundFloor = ((GameObject)Instantiate(part.gameObject, part.transform.position, part.transform.rotation)).GetComponent<INFBuildingPart>();
        mGroundFloor.transform.parent = currentBuild.transform;
        mGroundFloor.transform.parent = currentBuild.transform;
        mGroundFloor.transform.position = pos;

        pos = mGroundFloor.end.position;
        renderers = mGroundFloor.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers) {
            rend.enabled = true;
        }

        // Integer Random.Range excludes its upper bound, hence the +1. With the defaults of 3 and
        // 3, exactly three middle floors are built.
        int middleFloors = Random.Range(minNumberOfMiddleFloors, maxNumberOfMiddleFloors + 1);
        mMiddleFloors = new INFBuildingPart[middleFloors];
        for(int i = 0; i < middleFloors; i++) {
            INFBuildingPart middleFloorPart = this.middleFloors.possibleParts[Random.Range(0, this.middleFloors.possibleParts.Length)];
            mMiddleFloors[i] = ((GameObject)Instantiate(middleFloorPart.gameObject, middleFloorPart.transform.position, middleFloorPart.transform.rotation)).GetComponent<INFBuildingPart>();
            mMiddleFloors[i].transform.parent = currentBuild.transform;
            // Clones are renamed by index, e.g. "Floor(Clone)" becomes "Floor_000", then
            // "Floor_001".
            mMiddleFloors[i].name = mMiddleFloors[i].name.Replace("(Clone)", i.ToString("_000"));
            mMiddleFloors[i].transform.position = pos;

            // Each part's end becomes the base of the next one, so parts stack whatever their
            // heights.
            pos = mMiddleFloors[i].end.position;
            renderers = mMiddleFloors[i].GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers) {
                rend.enabled = true;
            }
        }
        
        INFBuildingPart roofPart = roof.possibleParts[Random.Range(0, roof.possibleParts.Length)];
        mRoof = ((GameObject)Instantiate(roofPart.gameObject, roofPart.transform.position, roofPart.transform.rotation)).GetComponent<INFBuildingPart>();
        mRoof.transform.parent = currentBuild.transform;
        mGroundFloor.transform.parent = currentBuild.transform;
        mRoof.transform.position = pos;

        pos = mRoof.end.position;
        renderers = mRoof.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers) {
            rend.enabled = true;
        }

        BoxCollider col = GetComponent<BoxCollider>();

        Vector3 size = col.size;
        // pos now holds the roof's end. The height above this object's origin sets the collider's
        // z size, and its z centre is half of that. Example: a roof end 30 units up gives size 30
        // and centre 15.
        size.z = pos.y - transform.position.y;
        col.size = size;

        Vector3 center = col.center;
        center.z = (pos.y - transform.position.y) * 0.5f;
        col.center = center;


        // The combiner sits on currentBuild, so only the parts of this build are merged.
        CombineChildrenInEditor combiner = currentBuild.AddComponent<CombineChildrenInEditor>();
        combiner.generateTriangleStrips = false;
        combiner.removeOldObjects = true;
        combiner.Combine();

	}
}
