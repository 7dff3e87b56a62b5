using UnityEngine;

public class GRKillzone : MonoBehaviour {
	/// <summary>
	/// Kill goes to the shared message target for any collider that enters, not to the entering
	/// object.
	/// </summary>
	void OnTriggerEnter() {
		// kill message comming from the trigger usually means a trap triggered
		GameManagerMessageTarget.instance.SendMessage("Kill");
	}
}
