using UnityEngine;

/// <summary>
/// Breakable scenery. A thrown object or a grenade hitting it breaks it: its explosion links go
/// off facing away from the hit, and it returns to its pool as a kill.
/// </summary>
public class INFDestructible : MonoBehaviour {

    public Vector3 hitAverageNormal;

    void OnCollisionEnter(Collision collision) {
        INFGrabbable grabbable = collision.gameObject.GetComponent<INFGrabbable>();
        bool thrown = grabbable && grabbable.ReturnState() == INFGrabbable.State.thrown;
        if (!thrown && !collision.gameObject.GetComponent<INFShockGrenade>()) {
            return;
        }
        hitAverageNormal = (collision.transform.position - transform.position).normalized;
        foreach (INFExplosionLink link in GetComponents<INFExplosionLink>()) {
            link.CreateExplosion();
        }
        INFPoolObject pObject = GetComponent<INFPoolObject>();
        if (pObject && pObject.inUse) {
            pObject.Deposit(true);
        }
    }
}
