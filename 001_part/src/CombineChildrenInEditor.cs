/// <summary>
/// Puts this settings-only component under Mesh &gt; Combine Children in the Add Component menu.
/// </summary>
[UnityEngine.AddComponentMenu("Mesh/Combine Children")]
public class CombineChildrenInEditor : UnityEngine.MonoBehaviour {
    public bool generateTriangleStrips;
    public bool removeOldObjects = true;
    public bool generateLightmapUVs = true;
    public bool saveNewMeshes = true;
    public string saveNewMeshesPath = "Assets/INFAMOUS Rail/GeneratedMeshes/";
}
