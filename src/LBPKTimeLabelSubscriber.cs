/*
 * Copies the time manager's formatted time string into this label. It is subscribed only while
 * enabled, so a disabled label stops updating.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LBPKTimeLabelSubscriber : MonoBehaviour {
	UILabel uiLabel;

	void Awake() {
		uiLabel = GetComponent<UILabel>();
	}

	void OnEnable() {
		LBPKTimeManager.onTimeUpdate += UpdateTime;
	}

	void OnDisable() {
		LBPKTimeManager.onTimeUpdate -= UpdateTime;
	}

	void UpdateTime(string currentTime) {
		uiLabel.text = currentTime;
	}
}
