using UnityEngine;

/// <summary>
/// What INFPool.FixPool needs to build the grab target UI of a pooled grabbable at setup.
/// </summary>
public class INFGrabbableFixer : MonoBehaviour {

    public INFGrabbable grabbable;
    public GameObject targetUIPrefab;
    public Transform springTarget;
    public Transform springRest;
}
