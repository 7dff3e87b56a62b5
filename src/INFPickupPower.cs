/*
 * Pickup variant that grants powerValue special power instead of combo score when collected.
 */
using UnityEngine;

public class INFPickupPower : INFPickup {

    [SerializeField]
    private int powerValue;

    protected override void PickUp()
    {
        SpecialPowerManager.instance.AddSpecialPower(powerValue);
        Remove();
    }
}
