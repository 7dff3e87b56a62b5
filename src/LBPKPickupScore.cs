/*
 * Hides itself, adds scoreToAdd to the combo unless the game has ended, plays its sound
 * regardless, and triggers a score particle on the entering body when it has
 * LBPKBodyCollisionController.
 */
using UnityEngine;

public class LBPKPickupScore : LBPKPickupTargeted {
    public float scoreToAdd = 5.0f;
    public string audioID = "ScorePickup";

    public override void PickedUp(Collider other) {
        base.PickedUp();

        if (!gameOver) {
            LBPKTimeManager.instance.AddScoreCombo(scoreToAdd);
        }

        AudioManager.instance.Play(audioID);
        
        LBPKBodyCollisionController bodyController = other.GetComponent<LBPKBodyCollisionController>();
        if (bodyController != null) {
            bodyController.DoScoreParticle();
        }
        else {
            Debug.Log("DID NOT FIND LBPKBodyCollisionController");
        } 
    }
}
