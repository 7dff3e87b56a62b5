using UnityEngine;

/// <summary>
/// Shows the run's score, or the high score when highScore is set. Subscribed from Awake, so the
/// high score, which GRScoreManager saves only while it has a listener, is saved even while the
/// label's panel is hidden.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class GRScoreLabelSubscriber : MonoBehaviour {
	public bool highScore;

	UILabel uiLabel;

	void Awake() {
		uiLabel = GetComponent<UILabel>();

		if(highScore) {
			GRScoreManager.onHighScoreUpdate += UpdateScore;
		} else {
			GRScoreManager.onScoreUpdate += UpdateScore;
		}
	}

	void OnDestroy() {
		GRScoreManager.onHighScoreUpdate -= UpdateScore;
		GRScoreManager.onScoreUpdate -= UpdateScore;
	}

	void UpdateScore(string score) {
		uiLabel.text = score;
	}
}
