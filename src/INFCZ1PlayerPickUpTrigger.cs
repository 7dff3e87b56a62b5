/*
 * When a collider that has an INFCZPickup enters this trigger, that pickup's PickUp is called.
 */
using UnityEngine;

public class INFCZ1PlayerPickUpTrigger : MonoBehaviour {
    private void OnTriggerEnter(Collider other) {
        INFCZPickup item = other.GetComponent<INFCZPickup>();
        if(item) {
            item.PickUp();
        }
    }
}
