using UnityEngine;

/// <summary>
/// Marks the object that holds the game manager, so hazards anywhere can send it messages such as
/// Kill. Awake stores this in the static instance.
/// </summary>
public class GameManagerMessageTarget : MonoBehaviour {
	public static GameManagerMessageTarget instance;

	void Awake() {
		instance = this;
	}
}
