/*
 * Base for grabbable enemies. Die returns a pooled enemy to its pool only if it is still in use,
 * and Update forwards to the overridable myUpdate.
 */
using UnityEngine;

public class INFEnemy : INFGrabbable {

    public void Die() {
        INFPoolObject po = GetComponent<INFPoolObject>();
        if (po && po.inUse) {
            Debug.Log("Enemy Die removing " + name);
            po.Deposit(true);
        } else if (po) {
            Debug.LogWarning("Trying to deposit allready deposited " + name);
        }
    }

    protected virtual void myUpdate() {

    }

    void Update() {
        myUpdate();
    }
}
