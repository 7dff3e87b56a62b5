using UnityEngine;

/// <summary>
/// Shows the run's score, or the high score when highScore is set. Subscribed from Awake, so the
/// high score, which LBPKTimeManager saves only while it has a listener, is saved even while the
/// label's panel is hidden.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class LBPKScoreLabelSubscriber : MonoBehaviour {
	public bool highScore;

	UILabel uiLabel;

	void Awake() {
		uiLabel = GetComponent<UILabel>();

		if(highScore)
			LBPKTimeManager.onHighScoreUpdate += UpdateScore;
		else
			LBPKTimeManager.onScoreUpdate += UpdateScore;
	}

	void OnDestroy() {
		LBPKTimeManager.onHighScoreUpdate -= UpdateScore;
		LBPKTimeManager.onScoreUpdate -= UpdateScore;
	}

	void UpdateScore(string score) {
		uiLabel.text = score;
	}
}
