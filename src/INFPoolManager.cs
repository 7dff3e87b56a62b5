using UnityEngine;

/// <summary>
/// Finds pools by name for objects that can't hold a reference to a scene pool, such as pooled
/// prefabs. The pools are its children unless set in the inspector.
/// </summary>
public class INFPoolManager : MonoBehaviour {

    public static INFPoolManager instance;

    [SerializeField]
    private INFPool[] pools;

    void Awake() {
        instance = this;
        if (pools == null || pools.Length == 0) {
            pools = GetComponentsInChildren<INFPool>(true);
        }
    }

    /// <summary>
    /// The pool whose object has that name, or null with an error when there is none.
    /// </summary>
    public INFPool GetPool(string poolName) {
        foreach (INFPool pool in pools) {
            if (pool && pool.name == poolName) {
                return pool;
            }
        }
        Debug.LogError("No pool named " + poolName);
        return null;
    }
}
