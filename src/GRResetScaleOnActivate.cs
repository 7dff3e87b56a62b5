/*
 * Restores the scale captured in Awake each time the game activates, while subscribed between the
 * game's initialize and deinitialize events.
 */
using UnityEngine;

public class GRResetScaleOnActivate : MonoBehaviour {
	private Vector3 initialScale = Vector3.one;

	void Awake () {
		initialScale = transform.localScale;

		GRGame.onInitialize += Initialize;
		GRGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy () {
		GRGame.onInitialize -= Initialize;
		GRGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}

	void Initialize () {
		GRGame.onActivateGame += Activate;
	}

	void Deinitialize () {
		GRGame.onActivateGame -= Activate;
	}

	void Activate () {
		transform.localScale = initialScale;
	}
}
