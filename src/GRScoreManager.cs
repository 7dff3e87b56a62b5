/*
 * Keeps one run's score. StartGame zeroes it; AddScore adds multiplied points at once, while
 * AddScoreCombo gathers them into a pending combo that ScoreComboRoutine banks once comboTime
 * passes with no further combo add, then punches the feedback transforms. GameOver banks any
 * pending combo, pushes score and high-score text, raises the achievement score, may unlock a
 * game, turns the score into token progress and sends analytics events. Listeners get localized
 * strings with "{0}" replaced by the rounded score, not raw numbers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GRScoreManager : MonoBehaviour {
	public delegate void ScoreHandler(string currentScore);
	public delegate void ComboHandler(float currentCombo, float currentMultiplier);

	public static event ScoreHandler onScoreUpdate;
	public static event ScoreHandler onHighScoreUpdate;
	public delegate void AchievementScoreHandler(float score);
	public static event AchievementScoreHandler onAchievementScore;
	public static event ComboHandler onScoreComboUpdate;

	public static GRScoreManager instance;
	public float scoreMultiplier = 1f;
	public float comboTime = 0.5f;
	public AnimationCurve scoreComboFeedbackCurve;
	public Transform[] scoreComboFeedbackObjects;
	public string scoreLocalizeID = "MINIGAME SCORE";
	public string highScoreLocalizeID = "MINIGAME MENU HIGH SCORE";
	[SerializeField] private string leaderboardID = "GravityRushLeaderboard";
	/// <summary>
	/// Token progress is score / scoreForToken, e.g. 25000 gives 0.5.
	/// </summary>
	[SerializeField] [Range(1, 1000000)] private float scoreForToken = 50000;
	[SerializeField] private FlurryEventParams scoreTokenGetFlurryEvent;
	[SerializeField] private FlurryEventGameOver flurryEventGameOver;

	/// <summary>
	/// Kept as a float; it is only rounded for display, the high score and analytics.
	/// </summary>
	private float currentScore = 0;
	private bool isActive = false;
	private float scoreComboValue = 0;
	private float scoreComboTimer = 0f;
	private GoTweenConfig scoreComboTweenConfig;
	private TweenTransformInfo[] tweenTransformInfo;
	private string localizedScoreText;
	private string localizedHighScoreText;

	/// <summary>
	/// Reading this saves the current score when it beats the stored one, rounded.
	/// </summary>
	private int highScore {
		// The comparison uses the unrounded score: with 1200 stored, 1200.4 passes and saves 1200
		// again, while 1234.6 saves and returns 1235. Every call to GetLocalizedHighScore can
		// therefore write PlayerPrefs.
		get {
			if (currentScore > PlayerPrefs.GetInt("GRHighScore", 0)) {
				PlayerPrefs.SetInt("GRHighScore", Mathf.RoundToInt(currentScore));
				return Mathf.RoundToInt(currentScore);
			} else {
				return PlayerPrefs.GetInt("GRHighScore", 0);
			}
		}
	}

	void Awake () {
		instance = this;

		scoreComboTweenConfig = new GoTweenConfig();

		// Parallel to scoreComboFeedbackObjects, each entry holding the scale captured here, which
		// ScoreComboRoutine restores before each punch.
		tweenTransformInfo = new TweenTransformInfo[scoreComboFeedbackObjects.Length];
		for (int index = 0; index < scoreComboFeedbackObjects.Length; index++) {
			tweenTransformInfo[index] = new TweenTransformInfo();
			tweenTransformInfo[index].transform = scoreComboFeedbackObjects[index];
			tweenTransformInfo[index].scale = scoreComboFeedbackObjects[index].localScale;
		}
	}

	void Start () {
		// The templates are read once here, after Awake. The high score is pushed at once, so the
		// stored value is shown before any run starts.
		localizedScoreText = Localization.instance.Get(scoreLocalizeID);
		localizedHighScoreText = Localization.instance.Get(highScoreLocalizeID);
		if (onHighScoreUpdate != null) {
			onHighScoreUpdate(GetLocalizedHighScore());
		}
	}

	void OnEnable () {
		// Hooked in OnEnable, so a disabled manager misses game start and game over.
		GRGame.onGameStart += StartGame;
		GRGameManager.onGameOver += GameOver;
	}

	void OnDisable () {
		GRGame.onGameStart -= StartGame;
		GRGameManager.onGameOver -= GameOver;
	}
	
	void StartGame () {
		// Stops a combo routine still running from the previous run.
		StopAllCoroutines();
		isActive = true;
		currentScore = 0;

		scoreComboTimer = 0f;
		scoreComboValue = 0;
		if (onScoreComboUpdate != null) {
			onScoreComboUpdate(scoreComboValue, 0f);
		}
		// Pushes the zeroed score to listeners. It must follow isActive = true, or AddScore
		// returns early.
		AddScore(0f);
	}

	void GameOver () {
		isActive = false;

		// A combo still running is added now, so the score reported below counts it.
		StopCoroutine("ScoreComboRoutine");
		scoreComboTimer = 0f;
		currentScore += scoreComboValue;
		scoreComboValue = 0;

		if (onScoreUpdate != null) {
			onScoreUpdate(GetLocalizedScore());
		}

		if (onHighScoreUpdate != null) {
			onHighScoreUpdate(GetLocalizedHighScore());
		}

		if (onAchievementScore != null) {
			onAchievementScore(currentScore);
		}

		// Unlocks games[0] only when the score strictly exceeds the threshold.
		if (AssetBundleManager.instance != null && currentScore > AssetBundleManager.instance.pointsToUnlockGame) {
			AssetBundleManager.instance.games[0].UnlockGame();
		}	
		
		// For example, a score of 75000 with scoreForToken 50000 adds 1.5.
		TokenManager.instance.AddProgress(ScoreToTokenProgress());

		flurryEventGameOver.SetScore(Mathf.RoundToInt(currentScore));
		flurryEventGameOver.DoFlurryEvent();

		if (scoreTokenGetFlurryEvent != null) {
			Dictionary<string, string> gravityEndParams = new Dictionary<string, string>();
			gravityEndParams.Add("Game", Application.loadedLevelName);
			gravityEndParams.Add("Token progress", ScoreToTokenProgress().ToString());
			scoreTokenGetFlurryEvent.SetParams(gravityEndParams);
			scoreTokenGetFlurryEvent.DoFlurryEvent();
		}

		ReportToLeaderboard();
	}

	public void AddScore (float scoreToAdd) {
		if (isActive == false) {
			return;
		}

		// For example, adding 15 with multiplier 2 adds 30.
		currentScore += scoreToAdd * scoreMultiplier;
		if (onScoreUpdate != null) {
			onScoreUpdate(GetLocalizedScore());
		}
	}

	public void AddScoreCombo (float scoreToAdd) {
		if (isActive == false) {
			return;
		}

		// Each add during a running combo resets the timer to the full comboTime. With comboTime
		// 0.5 and adds at 0, 0.3 and 0.6 seconds, the combo is banked near 1.1 seconds.
		if (scoreComboTimer > 0) {
			scoreComboTimer = comboTime;

			scoreComboValue += scoreToAdd * scoreMultiplier;
			if (onScoreComboUpdate != null) {
				onScoreComboUpdate(scoreComboValue, 0f);
			}
		} else {
			// StartCoroutine runs the routine up to its first yield, which zeroes the combo. So
			// the add must come after the start.
			scoreComboTimer = comboTime;
			StartCoroutine("ScoreComboRoutine");

			scoreComboValue += scoreToAdd * scoreMultiplier;
			if (onScoreComboUpdate != null) {
				onScoreComboUpdate(scoreComboValue, 0f);
			}
		}
	}

	IEnumerator ScoreComboRoutine () {
		scoreComboValue = 0;
		// AddScoreCombo may refill scoreComboTimer while this loop runs, so the loop ends only
		// after comboTime passes with no add.
		while (scoreComboTimer > 0f) {
			scoreComboTimer -= Time.deltaTime;
			yield return null;
		}

		// The combo value is already multiplied, so it is added as it is.
		currentScore += scoreComboValue;

		if (onScoreUpdate != null) {
			onScoreUpdate(GetLocalizedScore());
		}

		scoreComboTweenConfig.clearProperties();

		// The punch scale comes from the curve evaluated at the banked combo value, so its size
		// follows whatever shape scoreComboFeedbackCurve has.
		scoreComboTweenConfig.scale(scoreComboFeedbackCurve.Evaluate(scoreComboValue), true);
		scoreComboTweenConfig.easeType = GoEaseType.Punch;

		foreach (TweenTransformInfo feedbackInfo in tweenTransformInfo) {
			// The scale is reset before each punch, so overlapping combos don't stack.
			feedbackInfo.transform.localScale = feedbackInfo.scale;
			Go.to (feedbackInfo.transform, 0.45f, scoreComboTweenConfig);
		}

		// Zeroing here and announcing zero lets the next AddScoreCombo start a fresh combo from
		// nothing.
		scoreComboValue = 0;
		if (onScoreComboUpdate != null) {
			onScoreComboUpdate(scoreComboValue, 0f);
		}
	}

	private string GetLocalizedScore () {
		// The score is rounded only for the text; currentScore keeps its fraction.
		return localizedScoreText.Replace ("{0}", Mathf.RoundToInt(currentScore).ToString());
	}
	private string GetLocalizedHighScore () {
		return localizedHighScoreText.Replace ("{0}", highScore.ToString());
	}

	private float ScoreToTokenProgress() {
		return currentScore / scoreForToken;
	}
	class TweenTransformInfo {
		public Transform transform;
		public Vector3 scale;
	}
	private void ReportToLeaderboard() {
	}
}
