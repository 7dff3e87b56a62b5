using UnityEngine;

/// <summary>
/// On trigger entry, sets a player's rushing state to rushingState.
/// </summary>
public class GRRushTrigger : MonoBehaviour {
	public bool rushingState = true;

	void OnTriggerEnter(Collider other) {
		GRPlayerController player = other.GetComponent<GRPlayerController>();
		if (player != null) {
			player.SetRushingState(rushingState);
		}
	}
}
