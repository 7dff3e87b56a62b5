using UnityEngine;

/// <summary>
/// Keeps this transform's rotation on the target of the settings configured last, e.g. the skybox
/// turning with the menu camera or with the game camera.
/// </summary>
public class RotationConstraint : MonoBehaviour {
	RotationConstraintSettings settings;

	public void ConfigureRotationConstraint(RotationConstraintSettings newSettings) {
		settings = newSettings;
		LateUpdate();
	}

	/// <summary>
	/// LateUpdate follows the target after it has moved this frame.
	/// </summary>
	void LateUpdate() {
		if(settings == null || settings.target == null) {
			return;
		}
		transform.rotation = settings.target.rotation;
	}
}
