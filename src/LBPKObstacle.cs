/*
 * An obstacle that takes hits instead of being picked up. ActivatePickup restores health and stops
 * its rigidbody. Each LethalHit outside the invulnerability window removes one health point and
 * either knocks the obstacle away or hides it when health runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class LBPKObstacle : LBPKDynamicObjectBase {
    public int health = 3;
    public float invulnerabilityTime = 0.2f;
    public Vector3 addForce = Vector3.zero;
    public float obstacleCollisionFactor = 1.0f;

    private int currentHealth;
    private bool invulnerable;

    public override void ActivatePickup() {
        currentHealth = health;
        
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        
        base.ActivatePickup();
    }

    public void LethalHit(Vector3 force) {
        if (invulnerable) {
            return;
        }

        // With health 3, the first two hits knock it away and the third hides it.
        currentHealth -= 1;

        if (currentHealth <= 0) {
            DeactivatePickup();
        }
        else {
            rigidbody.WakeUp();
            StartCoroutine(InvulnerabilityTime());

            rigidbody.velocity = force + addForce;
            rigidbody.angularVelocity = force * 0.1f;
        }
    }

    /// <summary>
    /// The empty overrides keep contact from hiding the obstacle.
    /// </summary>
    public override void PickedUp() { }

    public override void PickedUp(Collider other) { }

    private IEnumerator InvulnerabilityTime() {
        invulnerable = true;

        yield return new WaitForSeconds(invulnerabilityTime);

        invulnerable = false;
    }
}
