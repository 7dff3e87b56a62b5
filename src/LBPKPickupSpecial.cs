/*
 * Hides itself, adds specialToAdd special power unless the game has ended, always plays its sound,
 * and triggers a special particle on the entering body when it has LBPKBodyCollisionController.
 */
using UnityEngine;

public class LBPKPickupSpecial : LBPKPickupTargeted {
    public int specialToAdd = 1;
    public string audioID = "SpecialPickup";
    
    public override void PickedUp(Collider other) {
        
        base.PickedUp();

        if (!gameOver) {
            SpecialPowerManager.instance.AddSpecialPower(specialToAdd);
        }

        AudioManager.instance.Play(audioID);
        LBPKBodyCollisionController bodyController = other.GetComponent<LBPKBodyCollisionController>();
        if (bodyController != null) {
            bodyController.DoSpecialParticle();
        }
        else {
            Debug.Log("NO FIND!");
        } 
    }
}
