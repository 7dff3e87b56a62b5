/*
 * Runs a timed round. It counts down time, accrues score, plays countdown sounds, banks bonus time
 * and score in short combos, and grants one extra-life respawn. StartGame restarts GameRoutine,
 * which loops every frame until no time, pending combo, respawn or minigame remains. It then
 * raises onTimeDepleted and posts the score, high score, achievement score and token progress.
 * AddTimeCombo and AddScoreCombo start timer coroutines that pay their totals into the running
 * values once no new addition arrives for comboTime. Other scripts call it through the static
 * instance and listen through the static events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LBPKTimeManager : MonoBehaviour {
	/// <summary>
	/// Pairs a feedback object with its starting scale, so each punch tween begins from that scale.
	/// </summary>
	private class TweenTransformInfo {
		public Transform transform;
		public Vector3 scale;
	}
	
	public PanelTransitionContainer extraLifePowerPanel;
	
	public float startTime = 60f;
	public float respawnTime = 30f;
	public float extraLifePowerPanelDuration = 1f;
	public float scoreMultiplier = 1f;
	public float comboTime = 0.5f;
	public AnimationCurve timeComboFeedbackCurve;
	public Transform[] timeComboFeedbackObjects;
	public AnimationCurve scoreComboFeedbackCurve;
	public Transform[] scoreComboFeedbackObjects;
	public string[] countdownSounds;
	public string highScoreAudioID = "GameOverHighScore";
	public string normalScoreAudioID = "NormalHighScore";
	
	public string scoreLocalizeID = "MINIGAME SCORE";
	public string highScoreLocalizeID = "MINIGAME MENU HIGH SCORE";
	public string timeLocalizeID = "LBPK TIMER";
	public string timeStringFormat = "####.0";
	
	[SerializeField] private string leaderboardID = "LittleBigPlanetLeaderboard";
    /// <summary>
    /// This is the score needed for one whole token; the range keeps the divisor at 1 or more.
    /// </summary>
    [SerializeField, Range(1, 1000000)] private float scoreForToken = 50000;

    [SerializeField] private FlurryEventParams scoreTokenGetFlurryEvent;
    [SerializeField] private FlurryEventGameOver flurryEventGameOver;
    
	public static LBPKTimeManager instance;
	public static event TimeManagerEvents onTimeDepleted;
	public delegate void TimeManagerEvents();
	
	public static event TimeHandler onTimeUpdate;
	public static event ComboHandler onTimeComboUpdate;
	public delegate void TimeHandler(string currentTime);
	public delegate void ComboHandler(float currentCombo, float currentMultiplier);
	
	public static event ComboHandler onScoreComboUpdate;
	public static event ScoreHandler onScoreUpdate;
	public static event ScoreHandler onHighScoreUpdate;
	public delegate void ScoreHandler(string currentScore);
	
	public static event AchievementScoreHandler onAchievementScore;
	public delegate void AchievementScoreHandler(float score);
	
	private float currentTime = 0f;
	private float currentScore = 0f;
	private float timeComboValue;
	private float timeComboTimer;
	private float scoreComboValue;
	private float scoreComboTimer;
	
	public bool IsPaused {
		get {
			return isPaused;
		}
	}
	
	private bool isActive = false;
	private bool isPaused = false;
	/// <summary>
	/// Only the highScore getter sets this flag.
	/// </summary>
	private bool newHighScore = false;
	
	private GoTweenConfig timeComboTweenConfig;
	private GoTweenConfig scoreComboTweenConfig;
	private TweenTransformInfo[] timeTweenTransformInfo;
	private TweenTransformInfo[] scoreTweenTransformInfo;
	
	public bool respawning {
		get;
		private set;
	}
	
	private float lastTime = 0f;
	
	private string localizedScoreText;
	private string localizedHighScoreText;
	private string localizedTimeText;
	
	void Awake() {
		instance = this;
		timeComboTweenConfig = new GoTweenConfig();
		scoreComboTweenConfig = new GoTweenConfig();
		// Base scales are captured once here; each combo punch resets to them first, so
		// overlapping punches do not keep growing the objects.
		timeTweenTransformInfo = new TweenTransformInfo[timeComboFeedbackObjects.Length];
		for (int i = 0; i < timeComboFeedbackObjects.Length; i++) {
			timeTweenTransformInfo[i] = new TweenTransformInfo();
			timeTweenTransformInfo[i].transform = timeComboFeedbackObjects[i];
			timeTweenTransformInfo[i].scale = timeComboFeedbackObjects[i].localScale;
		}
		scoreTweenTransformInfo = new TweenTransformInfo[scoreComboFeedbackObjects.Length];
		for (int i = 0; i < scoreComboFeedbackObjects.Length; i++) {
			scoreTweenTransformInfo[i] = new TweenTransformInfo();
			scoreTweenTransformInfo[i].transform = scoreComboFeedbackObjects[i];
			scoreTweenTransformInfo[i].scale = scoreComboFeedbackObjects[i].localScale;
		}
	}
	
	void Start() {
		// Each localized text holds a "{0}" placeholder that the GetLocalized methods replace with
		// the current value.
		localizedScoreText = Localization.instance.Get(scoreLocalizeID);
		localizedHighScoreText = Localization.instance.Get(highScoreLocalizeID);
		localizedTimeText = Localization.instance.Get(timeLocalizeID);
		// currentScore is still 0 here, so the highScore getter only returns the stored record.
		if (onHighScoreUpdate != null)
			onHighScoreUpdate(GetLocalizedHighScore());
	}
	
	
	void OnEnable() {
		LBPKGame.onGameStart += StartGame;
		LBPKGame.onGameEnd += StopGame;
		
		LBPKGameManager.onMinigameStarting += PauseTimer;
		LBPKGameManager.onMinigameFinished += ResumeTimer;
	}
	
	
	void OnDisable() {
		LBPKGame.onGameStart -= StartGame;
		LBPKGame.onGameEnd -= StopGame;
		
		LBPKGameManager.onMinigameStarting -= PauseTimer;
		LBPKGameManager.onMinigameFinished -= ResumeTimer;
	}
	
	
	private void StartGame() {
		// Stopping every coroutine first ends any earlier round, combo or respawn, so only one
		// GameRoutine runs.
		StopAllCoroutines();
		StartCoroutine(GameRoutine());
	}
	
	
	private void StopGame() {
		StopAllCoroutines();
	}
	
	
	private void PauseTimer() {
		isPaused = true;
	}
	
	
	private void ResumeTimer() {
		isPaused = false;
	}
	
	
	private IEnumerator GameRoutine() {
		isActive = true;
		isPaused = false;
		newHighScore = false;
		currentScore = 0f;
		
		timeComboValue = 0f;
		scoreComboValue = 0f;
		// A run cut short by StopAllCoroutines leaves these set, which would block the next run's combos and end.
		timeComboTimer = 0f;
		scoreComboTimer = 0f;
		respawning = false;
		if (onTimeComboUpdate != null)
			onTimeComboUpdate(timeComboValue, 0f);
		if (onScoreComboUpdate != null)
			onScoreComboUpdate(scoreComboValue, 0f);
		currentTime = startTime;
		lastTime = startTime;
		// The run stays alive while time remains, a time or score combo is still pending, a respawn
		// is in progress or a minigame is playing. The run ends only when all five are false.
		while (currentTime > 0f || timeComboValue > 0f || scoreComboValue > 0f || respawning || LBPKGameManager.instance.isPlayingMinigame) {
			// Score grows by scoreMultiplier per second of play, even while the timer is paused by
			// a minigame or a respawn.
			currentScore += Time.deltaTime * scoreMultiplier;
			if (!isPaused)
				currentTime -= Time.deltaTime;
			
			if (currentTime < 0f)
				currentTime = 0f;
			
			if (onTimeUpdate != null)
				onTimeUpdate(GetLocalizedTime());
			if (onScoreUpdate != null)
				onScoreUpdate(GetLocalizedScore());
			
			// At most one sound plays per frame: the highest whole second crossed. With three
			// sounds, going from 2.02 to 1.98 plays countdownSounds[1], and setting i to 0 ends
			// the loop.
			if (currentTime <= countdownSounds.Length) {
				for (int i = countdownSounds.Length; i > 0; i--) {
					if (lastTime > i && currentTime <= i) {
						AudioManager.instance.Play(countdownSounds[i - 1]);
						i = 0;
					}
				}
			}
			
			lastTime = currentTime;
			
			// RespawnRoutine marks the extra life used before its first yield, so this condition
			// starts it only once per round.
			if (currentTime <= 0f && timeComboValue <= 0f && TokenManager.instance.extraLifeUnlocked && !TokenManager.instance.usedExtraLife)
				StartCoroutine(RespawnRoutine());
			
			yield return null;
		}
		
		LBPKGameManager.instance.SetPanelBeforeDeath("LBPKScoreSummary");
		currentTime = 0f;
		if (onTimeDepleted != null)
			onTimeDepleted();
		// The final updates are spread over the next frames, after onTimeDepleted listeners have
		// run.
		yield return null;
		
		if (onTimeUpdate != null)
			onTimeUpdate(GetLocalizedTime());
		if (onScoreUpdate != null)
			onScoreUpdate(GetLocalizedScore());
		
		yield return null;
		
		// Reading the high score here also stores a new record and sets newHighScore, so this call
		// must stay ahead of the audio choice below.
		if (onHighScoreUpdate != null)
			onHighScoreUpdate(GetLocalizedHighScore());

		if (onAchievementScore != null)
			onAchievementScore(currentScore);
		
		ReportToLeaderboard();
		
		if (newHighScore)
			AudioManager.instance.Play(highScoreAudioID);
		else
			AudioManager.instance.Play(normalScoreAudioID);

		// Progress is the score divided by scoreForToken: a score of 25000 with the default 50000
		// gives 0.5.
		TokenManager.instance.AddProgress(ScoreToTokenProgress());

	    flurryEventGameOver.SetScore(Mathf.RoundToInt(currentScore));
	    flurryEventGameOver.DoFlurryEvent();

	    if (scoreTokenGetFlurryEvent != null) {
	        Dictionary<string, string> dict = new Dictionary<string, string>();
	        dict.Add("Game", Application.loadedLevelName);
	        dict.Add("Token progress", ScoreToTokenProgress().ToString());
	        scoreTokenGetFlurryEvent.SetParams(dict);
	        scoreTokenGetFlurryEvent.DoFlurryEvent();
	    }
		
		isActive = false;
	}
	
	private IEnumerator RespawnRoutine() {
		Debug.Log(name + ": RespawnRoutine");
		TokenManager.instance.usedExtraLife = true;
		respawning = true;
		// Pausing stops the countdown, while respawning keeps the round loop alive through the
		// fade and the wait.
		isPaused = true;
		extraLifePowerPanel.TransitionIn();
		yield return PanelManager.instance.ActivatePanel("LBPKFadeOut");
		
		Debug.Log(name + ": RespawnRoutine post fade");
		yield return new WaitForSeconds(extraLifePowerPanelDuration);
		
		Debug.Log(name + ": RespawnRoutine post wait");
		extraLifePowerPanel.TransitionOut();
		// The respawn time goes in as a time combo, so it reaches currentTime after comboTime. It
		// is added before respawning is cleared, so the pending combo value keeps the round alive
		// in between.
		AddTimeCombo(respawnTime);
		isPaused = false;
		respawning = false;
		LBPKGameManager.instance.subGames[0].ResetPlayer(this, -1);
		PanelManager.instance.ActivatePanel("LBPKGUI");
	}
	
	public void AddTime(float timeToAdd) {
		// Calls made outside a running round are ignored, as in the other Add methods.
		if (!isActive)
			return;
		
		currentTime += timeToAdd;
		if (onTimeUpdate != null)
			onTimeUpdate(GetLocalizedTime());
	}
	
	public void AddTimeCombo(float timeToAdd) {
		if (!isActive)
			return;
		
		// Each addition restarts the window: with comboTime 0.5, additions at 0 s and 0.3 s are
		// paid out together about 0.8 s after the first.
		if (timeComboTimer > 0) {
			timeComboTimer = comboTime;
			timeComboValue += timeToAdd;
			if (onTimeComboUpdate != null)
				onTimeComboUpdate(timeComboValue, 0f);
		}
		else {
			timeComboTimer = comboTime;
			// The coroutine zeroes timeComboValue before its first yield, so it must be started
			// before the value is added; reversing the two lines would lose the first addition.
			StartCoroutine("TimeComboRoutine");
			timeComboValue += timeToAdd;
			if (onTimeComboUpdate != null)
				onTimeComboUpdate(timeComboValue, 0f);
		}
	}
	
	private IEnumerator TimeComboRoutine() {
		timeComboValue = 0f;
		while (timeComboTimer > 0) {
			timeComboTimer -= Time.deltaTime;
			yield return null;
		}
		
		// The banked time is paid in only after a full comboTime passes without a new addition.
		currentTime += timeComboValue;
		if (onTimeUpdate != null)
			onTimeUpdate(GetLocalizedTime());
		
		timeComboTweenConfig.clearProperties();
		// The punch strength comes from the curve read at the whole banked amount.
		timeComboTweenConfig.scale(timeComboFeedbackCurve.Evaluate(timeComboValue), true);
		timeComboTweenConfig.easeType = GoEaseType.Punch;
		foreach (TweenTransformInfo tweenTransformInfo in timeTweenTransformInfo) {
			tweenTransformInfo.transform.localScale = tweenTransformInfo.scale;
			Go.to(tweenTransformInfo.transform, 1f, timeComboTweenConfig);
		}
		
		timeComboValue = 0f;
		if (onTimeComboUpdate != null)
			onTimeComboUpdate(timeComboValue, 0f);
	}
	
	public void AddScore(float scoreToAdd) {
		if (!isActive)
			return;
		
		currentScore += scoreToAdd * scoreMultiplier;
		if (onScoreUpdate != null)
			onScoreUpdate(GetLocalizedScore());

		if (onAchievementScore != null) 
			onAchievementScore(currentScore);
	}
	
	public void AddScoreCombo(float scoreToAdd) {
		if (!isActive)
			return;
		
		if (scoreComboTimer > 0) {
			scoreComboTimer = comboTime;
			// Combo score is multiplied as it is banked, so ScoreComboRoutine adds the total
			// unchanged.
			scoreComboValue += scoreToAdd * scoreMultiplier;
			if (onScoreComboUpdate != null)
				onScoreComboUpdate(scoreComboValue, 0f);
		}
		else {
			scoreComboTimer = comboTime;
			StartCoroutine("ScoreComboRoutine");
			scoreComboValue += scoreToAdd * scoreMultiplier;
			if (onScoreComboUpdate != null)
				onScoreComboUpdate(scoreComboValue, 0f);
		}
	}
	
	private IEnumerator ScoreComboRoutine() {
		scoreComboValue = 0f;
		while (scoreComboTimer > 0) {
			scoreComboTimer -= Time.deltaTime;
			yield return null;
		}
		
		currentScore += scoreComboValue;
		if (onScoreUpdate != null)
			onScoreUpdate(GetLocalizedScore());

		if (onAchievementScore != null) 
			onAchievementScore(currentScore);

		scoreComboTweenConfig.clearProperties();
		scoreComboTweenConfig.scale(scoreComboFeedbackCurve.Evaluate(scoreComboValue), true);
		scoreComboTweenConfig.easeType = GoEaseType.Punch;
		foreach (TweenTransformInfo tweenTransformInfo in scoreTweenTransformInfo) {
			tweenTransformInfo.transform.localScale = tweenTransformInfo.scale;
			Go.to(tweenTransformInfo.transform, 1f, scoreComboTweenConfig);
		}
		
		scoreComboValue = 0f;
		if (onScoreComboUpdate != null)
			onScoreComboUpdate(scoreComboValue, 0f);
	}
	
	private string GetLocalizedScore() {
		// The score is rounded for display only; currentScore keeps its fraction.
		return localizedScoreText.Replace("{0}", Mathf.RoundToInt(currentScore).ToString());
	}
	
	private string GetLocalizedHighScore() {
		return localizedHighScoreText.Replace("{0}", highScore.ToString());
	}
	
	private string GetLocalizedTime() {
		// With the format "####.0", 45 shows as "45.0" and 0.5 shows as ".5".
		return localizedTimeText.Replace("{0}", currentTime.ToString(timeStringFormat));
	}
	
	private void ReportToLeaderboard() {
	}

    private float ScoreToTokenProgress() {
        return currentScore / scoreForToken;
    }

    private int highScore {
        get {
            // The record is stored as a whole number; when the score beats it, the rounded score
            // is saved and newHighScore is set.
            if (currentScore > PlayerPrefs.GetInt("LBPKHighScore", 0)) {
                PlayerPrefs.SetInt("LBPKHighScore", Mathf.RoundToInt(currentScore));
                newHighScore = true;
                return Mathf.RoundToInt(currentScore);
            }
            else
                return PlayerPrefs.GetInt("LBPKHighScore", 0);
        }
    }
	
	
	/// <summary>
	/// Same as the GameRoutine loop condition, except that it ignores a pending score combo and a
	/// playing minigame.
	/// </summary>
	public bool HasTimeLeft() {
		return currentTime > 0f || timeComboValue > 0f || respawning;
	}
}
