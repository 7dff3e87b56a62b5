using UnityEngine;

public class GRLaserKillzone : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		// kill message comming from the trigger usually means a trap triggered (:
		// tell the player he got killed by a laser
		GRPlayerController player = other.GetComponent<GRPlayerController>();
		if(player) {
			player.killedByLaser = true;
		}

		// send kill message
		GameManagerMessageTarget.instance.SendMessage("Kill");
	}
}
