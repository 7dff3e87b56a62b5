using UnityEngine;
using System.Collections;

/// <summary>
/// Score of the main game run. Combo points gather while they keep coming within comboTime and are
/// added together. Every point scored also heals (INFHealthManager.AddHealthFromScore). At game over
/// the score goes to the achievements and the high score.
/// </summary>
public class INFScoreManager : MonoBehaviour {
    public delegate void AchievementScoreHandler(float score);
    public static event AchievementScoreHandler onAchievementScore;

    public static INFScoreManager instance;
    public float scoreMultiplier = 1f;
    public float comboTime = 0.5f;

    private float currentScore = 0;
    private bool isActive = false;
    private float scoreComboValue = 0;
    private float scoreComboTimer = 0f;
    private bool scoreComboRunning = false;

    /// <summary>
    /// Reading this saves the current score when it beats the stored one, rounded.
    /// </summary>
    private int highScore {
        get {
            if (currentScore > PlayerPrefs.GetInt("INFHighScore", 0)) {
                PlayerPrefs.SetInt("INFHighScore", Mathf.RoundToInt(currentScore));
                return Mathf.RoundToInt(currentScore);
            } else {
                return PlayerPrefs.GetInt("INFHighScore", 0);
            }
        }
    }

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        INFGame.onGameStart += StartGame;
    }

    void OnDisable() {
        INFGame.onGameStart -= StartGame;
    }

    void StartGame() {
        StopAllCoroutines();
        isActive = true;
        currentScore = 0;
        scoreComboValue = 0;
        scoreComboTimer = 0;
        scoreComboRunning = false;
    }

    /// <summary>
    /// Called by the player's death: scoring stops and the run's score is reported.
    /// </summary>
    public void GameOver() {
        if (!isActive) {
            return;
        }
        isActive = false;
        currentScore += scoreComboValue;
        scoreComboValue = 0;

        Debug.Log("INF score " + Mathf.RoundToInt(currentScore) + ", high score " + highScore);

        if (onAchievementScore != null) {
            onAchievementScore(currentScore);
        }
    }

    /// <summary>
    /// worldPos is where the points were made.
    /// </summary>
    public void AddScore(float scoreToAdd, Vector3 worldPos) {
        if (isActive == false) {
            return;
        }

        currentScore += scoreToAdd * scoreMultiplier;
        Debug.Log("Score +" + scoreToAdd * scoreMultiplier + " = " + currentScore);
        if (INFHealthManager.instance) {
            INFHealthManager.instance.AddHealthFromScore(scoreToAdd * scoreMultiplier);
        }
    }

    public void AddScoreCombo(float scoreToAdd, Vector3 worldPos) {
        if (isActive == false) {
            return;
        }

        // A combo runs until comboTime passes without points; points within it extend it. The
        // running flag, not the timer, tells whether one runs, since the timer runs out a frame before
        // the routine banks its points.
        if (!scoreComboRunning) {
            scoreComboRunning = true;
            scoreComboTimer = comboTime;
            StartCoroutine(ScoreComboRoutine());
        }
        scoreComboTimer = comboTime;
        scoreComboValue += scoreToAdd * scoreMultiplier;
        if (INFHealthManager.instance) {
            INFHealthManager.instance.AddHealthFromScore(scoreToAdd * scoreMultiplier);
        }
    }

    IEnumerator ScoreComboRoutine() {
        while (scoreComboTimer > 0f) {
            scoreComboTimer -= Time.deltaTime;
            yield return null;
        }

        // The combo value is already multiplied, so it is added as it is.
        currentScore += scoreComboValue;
        Debug.Log("Combo +" + scoreComboValue + " = " + currentScore);
        scoreComboValue = 0;
        scoreComboRunning = false;
    }
}
