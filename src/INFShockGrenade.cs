/*
 * A pooled grenade: Throw makes its rigidbody dynamic and pushes it forward, and any collision
 * hits an INFAddSign on the other object, then explodes. Exploding withdraws an effect from the
 * pool named by electrosplosionPoolName, places and plays it at the grenade, and deposits the
 * grenade as killed. MyReset returns the rigidbody to a still, kinematic state.
 */
using UnityEngine;

public class INFShockGrenade : MonoBehaviour {

    [SerializeField]
    private bool useGravity;
    [SerializeField]
    private float throwPower;
    [SerializeField]
    private float damage;
    [SerializeField]
    private float explosionRadius;
    [SerializeField]
    private LayerMask explosionHitLayer;
    [SerializeField]
    string electrosplosionPoolName = "ElectrosplosionPool";

    void OnCollisionEnter(Collision collision)
    {
        INFAddSign sign = collision.gameObject.GetComponent<INFAddSign>();
        if (sign)
        {
            sign.Hit();
        }
        Explode();
    }

    void Explode()
    {
        Explode(null);
    }

    void Explode(Collision ignoreCollision)
    {

        INFPool electrosplosionPool = INFPoolManager.instance.
            GetPool(electrosplosionPoolName);
        // A missing pool, free object or INFExplosion only skips the effect; the grenade is still
        // deposited.
        if (electrosplosionPool)
        {
            INFPoolObject poolObject = electrosplosionPool.Withdraw();
            if (poolObject)
            {
                INFExplosion explosion = poolObject.GetComponent<INFExplosion>();
                if (explosion)
                {
                    explosion.transform.position = transform.position;
                    explosion.StartPlaying();
                }
            }
        }
        INFPoolObject pObject = GetComponent<INFPoolObject>();
        if (pObject && pObject.inUse)
        {
            pObject.Deposit(true);
        }
    }

    public void Throw(Vector3 forward)
    {
        if (rigidbody)
        {
            rigidbody.isKinematic = false;
            if (useGravity)
            {
                rigidbody.useGravity = true;
            }
            // Clearing the velocity first keeps leftover motion out of the throw.
            rigidbody.velocity = Vector3.zero;
            // Scaling by mass makes the speed gain independent of mass: a throwPower of 1000 over
            // a 0.02 s step adds 20 units per second.
            rigidbody.AddForce(forward.normalized * throwPower * rigidbody.mass);
        }
    }

    public void MyReset()
    {
        if (rigidbody)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.isKinematic = true;
            if (useGravity)
            {
                rigidbody.useGravity = false;
            }
        }
    }
}
