using UnityEngine;

public class INFModulePool : INFPool {

    /// <summary>
    /// Editor helper. Fills the pool from its children, inactive ones included, and links each one
    /// back to this pool.
    /// </summary>
    [ContextMenu("FindModules")]
    void FindModules()
    {
        mPool = GetComponentsInChildren<INFPoolObject>(true);
        foreach (INFPoolObject pO in mPool)
        {
            pO.pool = this;
        }
    }

    protected override void MyInitialize()
    {
        // Subclasses can do all kinds of stuff here
    }
}
