/*
 * Rewrites a localized lap label whenever a lap finishes, showing completedLaps + offset; with
 * offset 1, finishing the first lap displays 2.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LBPKLapLabelSubscriber : MonoBehaviour {
	public string localizationID = "LBPK LAPS";
	public int offset = 1;

	UILabel uiLabel;

	void Awake() {
		uiLabel = GetComponent<UILabel>();

		LBPKCheckpointManager.onLapFinished += UpdateLapText;
	}

	void OnDestroy() {
		LBPKCheckpointManager.onLapFinished -= UpdateLapText;
	}

	void UpdateLapText(int completedLaps) {
		uiLabel.text = string.Format(Localization.instance.Get(localizationID), (completedLaps + offset));
	}
}
