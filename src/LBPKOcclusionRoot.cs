/*
 * Enables or disables every Renderer under this object. The runtime path uses the list cached in
 * Awake, while the editor path searches the children on each call instead.
 */
using UnityEngine;

public class LBPKOcclusionRoot : MonoBehaviour {
	Renderer[] renderers;

	void Awake() {
		this.renderers = this.GetComponentsInChildren<Renderer>();
	}

	public void SetOcclusionState(bool state) {
		foreach(Renderer childRenderer in this.renderers) {
			childRenderer.enabled = state;
		}
	}

	public void SetOcclusionStateEditor(bool state) {
		Renderer[] renderers = this.GetComponentsInChildren<Renderer>();

		foreach(Renderer childRenderer in renderers) {
			childRenderer.enabled = state;
		}
	}
}
