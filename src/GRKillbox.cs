/*
 * Keeps this trigger at the target's z so it travels with the target; leaving the trigger plays a
 * death sound and sends Kill up the hierarchy.
 */
using UnityEngine;

public class GRKillbox : MonoBehaviour {
	public string playerDeathAudioID = "KatFallDeath";
	public Transform targetTransform;
	
	void FixedUpdate() {
		transform.position = new Vector3(transform.position.x, transform.position.y, targetTransform.position.z);
	}
	
	void OnTriggerExit() {
		AudioManager.instance.Play(playerDeathAudioID);
		SendMessageUpwards("Kill");
	}
}
