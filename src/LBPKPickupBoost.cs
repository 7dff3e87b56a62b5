/*
 * A pad that boosts any car whose collider enters it and plays a particle effect; it does not call
 * the base PickedUp, so it stays in place.
 */
using UnityEngine;
using System.Collections;

public class LBPKPickupBoost : LBPKPickupTargeted {
    public ParticleSystem effectParticle;

    public float boostForce = 1.5f;
    public float boostMinSpeed = 32f;

    public override void PickedUp(Collider other) {
        LBPKCarController carController = other.GetComponent<LBPKCarController>();

        if (carController == null)
            return;

        carController.Boost(boostForce, true, boostMinSpeed);

        StartCoroutine(ParticleRoutine());
    }

    private IEnumerator ParticleRoutine() {
        effectParticle.Play();
        
        // Waits one frame so particles exist before the count is polled.
        yield return null;

        while (effectParticle.particleCount > 0) {
            yield return null;
        }

        effectParticle.Stop();
    }
}
