/*
 * Shows the running time combo from time-manager updates. When the combo drops to zero, it plays a
 * feedback animation and clears the text after the clip's length. If there is no animation or the
 * object is inactive, it clears the text at once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class LBPKTimeComboLabelSubscriber : MonoBehaviour {
	public Animation feedbackAnimation;
	public string stringFormat = "0.00";
	public string localizationID = "LBPK COMBO TIMER";
	
	UILabel uiLabel;

	bool isComboActive;

	void Awake() {
		uiLabel = GetComponent<UILabel>();

		LBPKTimeManager.onTimeComboUpdate += UpdateTimeCombo;
	}

	void OnDestroy() {
		LBPKTimeManager.onTimeComboUpdate -= UpdateTimeCombo;
	}

	void UpdateTimeCombo(float currentCombo, float multiplier) {
		if(currentCombo > 0) {
			// On the first positive update after a combo ends, a pending clear is cancelled and
			// the animation is rewound to frame 0, so the new combo is not blanked by the old one.
			if(!isComboActive) {
				StopAllCoroutines();
				
				if(feedbackAnimation != null) {
					feedbackAnimation.Stop();
					feedbackAnimation.gameObject.SampleAnimation(feedbackAnimation.clip, 0);
				}
			}

			isComboActive = true;
			uiLabel.text = string.Format(Localization.instance.Get(localizationID), currentCombo.ToString(stringFormat));
		} else {
			isComboActive = false;

			// Coroutines cannot start on an inactive GameObject, so that case clears the text
			// directly.
			if(feedbackAnimation != null && gameObject.activeInHierarchy) {
				StartCoroutine(UpdateTimeComboRoutine());
			} else {
				uiLabel.text = string.Empty;
			}
		}
	}

	IEnumerator UpdateTimeComboRoutine() {
		feedbackAnimation.Stop();
		feedbackAnimation.Play();

		yield return new WaitForSeconds(feedbackAnimation.clip.length);

		uiLabel.text = string.Empty;
	}
}
