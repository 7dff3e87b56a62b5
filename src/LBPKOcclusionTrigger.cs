/*
 * Applies its stored occlusion pattern to the handler whenever any collider enters this trigger,
 * or on request.
 */
using UnityEngine;

public class LBPKOcclusionTrigger : MonoBehaviour {
	public LBPKOcclusionHandler handler;
	public bool[] bools;

	void OnTriggerEnter() {
		ApplySettings();
	}
	
	public void ApplySettings() {
		this.handler.ApplySettings(this.bools);
	}

	public void ApplySettingsEditor() {
		this.handler.ApplySettingsEditor(this.bools);
	}
}
