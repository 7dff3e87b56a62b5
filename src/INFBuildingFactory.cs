/*
 * Rebuilds every INFBuilding in this hierarchy from the context menu, each with its own random
 * parts.
 */
using UnityEngine;

public class INFBuildingFactory : MonoBehaviour {

	public INFBuildingFactory() {

    }

    [ContextMenu("Build Child Buildings")]
    public void Build() {
        INFBuilding[] buildings = GetComponentsInChildren<INFBuilding>();

        foreach(INFBuilding build in buildings) {
            build.Build();
        }
    }
}
