/*
 * A pad that launches a car entering it: it plays a sound, counts toward the jump achievement,
 * applies jumpForce and then sets the speed, can move the car to setPositionTransform, and runs a
 * particle effect. Like the boost pad, it stays in place.
 */
using UnityEngine;
using System.Collections;

public class LBPKPickupJump : LBPKPickupTargeted {
    public Transform setPositionTransform;

    public ParticleSystem effectParticle;

    public float jumpForce = 12.0f;
    public float velocity = 30.0f;
    public string jumpPickupID = "JumpPad";

    public override void PickedUp(Collider other) {
        
        
        LBPKCarController carController = other.GetComponent<LBPKCarController>();

        // Colliders without LBPKCarController are ignored, with no sound or achievement.
        if (carController == null)
            return;

        AudioManager.instance.Play(jumpPickupID);

        LBPKAchievementHandler.instance.IncrementJumpAchievement();

        carController.Jump(jumpForce);
        carController.SetVelocity(velocity);

        if (setPositionTransform != null) {
            carController.SetPosition(setPositionTransform.position);
        }

        StartCoroutine(ParticleRoutine());
    }

    private IEnumerator ParticleRoutine() {
        effectParticle.Play();

        yield return null;

        while (effectParticle.particleCount > 0) {
            yield return null;
        }

        effectParticle.Stop();
    }
}
