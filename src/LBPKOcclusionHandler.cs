/*
 * Shows or hides groups of renderers. Each bool sets the root at the same index, so the array must
 * be at least as long as occlusionRoots. The editor variants and ResetSettings search the
 * renderers fresh on each call, and ResetSettings turns every group on.
 */
using UnityEngine;

public class LBPKOcclusionHandler : MonoBehaviour {
	public LBPKOcclusionRoot[] occlusionRoots;
	public void ApplySettings(bool[] bools) {
		for(int i = 0;i < this.occlusionRoots.Length;i++) {
			this.occlusionRoots[i].SetOcclusionState(bools[i]);
		}
	}

	public void ApplySettingsEditor(bool[] bools) {
		for(int i = 0;i < this.occlusionRoots.Length;i++) {
			this.occlusionRoots[i].SetOcclusionStateEditor(bools[i]);
		}
	}

	public void ResetSettings() {
		foreach(LBPKOcclusionRoot root in this.occlusionRoots) {
			root.SetOcclusionStateEditor(true);
		}
	}
}
