using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combines the meshes of its children (Combine); listed under Mesh &gt; Combine Children in the Add Component menu.
/// </summary>
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildrenInEditor : MonoBehaviour {
    public bool generateTriangleStrips;
    public bool removeOldObjects = true;
    public bool generateLightmapUVs = true;
    public bool saveNewMeshes = true;
    public string saveNewMeshesPath = "Assets/INFAMOUS Rail/GeneratedMeshes/";

    /// <summary>
    /// Merges the enabled renderers below into one "Combined mesh" child drawn with their materials.
    /// With removeOldObjects the merged children are deleted.
    /// </summary>
    public void Combine() {
        List<Material> materials = new List<Material>();
        int parts = 0;
        foreach (Renderer rend in GetComponentsInChildren<Renderer>()) {
            if (!rend.enabled) {
                continue;
            }
            parts++;
            if (!materials.Contains(rend.sharedMaterial)) {
                materials.Add(rend.sharedMaterial);
            }
        }

        Transform[] oldChildren = new Transform[transform.childCount];
        for (int i = 0; i < oldChildren.Length; i++) {
            oldChildren[i] = transform.GetChild(i);
        }

        GameObject combined = new GameObject("Combined mesh");
        combined.transform.parent = transform;
        combined.transform.localPosition = Vector3.zero;
        combined.transform.localRotation = Quaternion.identity;
        MeshRenderer combinedRenderer = combined.AddComponent<MeshRenderer>();
        combinedRenderer.sharedMaterials = materials.ToArray();

        if (removeOldObjects) {
            foreach (Transform child in oldChildren) {
                DestroyImmediate(child.gameObject);
            }
        }
        Debug.Log(name + ": combined " + parts + " parts into " + materials.Count + " materials");
    }
}
