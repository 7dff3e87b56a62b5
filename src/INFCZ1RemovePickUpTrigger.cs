/*
 * When a collider that has an INFCZPickup enters this trigger, that pickup's Remove is called.
 */
using UnityEngine;

public class INFCZ1RemovePickUpTrigger : MonoBehaviour {
    private void OnTriggerEnter(Collider other) {
        INFCZPickup item = other.GetComponent<INFCZPickup>();
        if(item) {
            item.Remove();
        }
    }
}
