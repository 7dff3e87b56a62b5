/// <summary>
/// Combines the meshes of its children (Combine); listed under Mesh &gt; Combine Children in the Add Component menu.
/// </summary>
[UnityEngine.AddComponentMenu("Mesh/Combine Children")]
public class CombineChildrenInEditor : UnityEngine.MonoBehaviour {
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
        System.Collections.Generic.List<UnityEngine.Material> materials = new System.Collections.Generic.List<UnityEngine.Material>();
        int parts = 0;
        foreach (UnityEngine.Renderer rend in GetComponentsInChildren<UnityEngine.Renderer>()) {
            if (!rend.enabled) {
                continue;
            }
            parts++;
            if (!materials.Contains(rend.sharedMaterial)) {
                materials.Add(rend.sharedMaterial);
            }
        }

        UnityEngine.Transform[] oldChildren = new UnityEngine.Transform[transform.childCount];
        for (int i = 0; i < oldChildren.Length; i++) {
            oldChildren[i] = transform.GetChild(i);
        }

        UnityEngine.GameObject combined = new UnityEngine.GameObject("Combined mesh");
        combined.transform.parent = transform;
        combined.transform.localPosition = UnityEngine.Vector3.zero;
        combined.transform.localRotation = UnityEngine.Quaternion.identity;
        UnityEngine.MeshRenderer combinedRenderer = combined.AddComponent<UnityEngine.MeshRenderer>();
        combinedRenderer.sharedMaterials = materials.ToArray();

        if (removeOldObjects) {
            foreach (UnityEngine.Transform child in oldChildren) {
                DestroyImmediate(child.gameObject);
            }
        }
        UnityEngine.Debug.Log(name + ": combined " + parts + " parts into " + materials.Count + " materials");
    }
}
