using UnityEngine;

/// <summary>
/// Keeps the run's score. Coins go into a combo that is banked, times the multiplier, when the
/// combo breaks; statues raise the multiplier. TallyScore ends the run's scoring.
/// </summary>
public class UNCScoreManager : MonoBehaviour
{
	public delegate void AchievementScoreHandler(float score);
	public static event AchievementScoreHandler onAchievementScore;

	public static UNCScoreManager instance;

	[SerializeField] private string highScoreKey = "UNCHighScore";
	[SerializeField] private string scoreSummaryPanel = "UNCScoreSummary";
	/// <summary>
	/// Token progress is score / scoreForToken, e.g. 25000 gives 0.5.
	/// </summary>
	[SerializeField] private float scoreForToken = 50000f;

	public float currentScore { get; private set; }
	public float currentCombo { get; private set; }
	public float currentMultiplier { get; private set; }

	private bool isActive;

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;

		UNCGame.onGameStart += StartGame;
		UNCGameManager.onRespawn += Respawn;
	}

	void OnDestroy()
	{
		UNCGame.onGameStart -= StartGame;
		UNCGameManager.onRespawn -= Respawn;
	}

	void StartGame()
	{
		isActive = true;
		currentScore = 0f;
		currentCombo = 0f;
		currentMultiplier = 1f;
	}

	/// <summary>
	/// Scoring goes on with the score and multiplier kept from before the death.
	/// </summary>
	void Respawn()
	{
		isActive = true;
	}

	public void AddScoreCombo(float scoreToAdd)
	{
		if(!isActive) { return; }

		currentCombo += scoreToAdd;
	}

	public void AddMultiplier(float multiplierToAdd)
	{
		if(!isActive) { return; }

		currentMultiplier += multiplierToAdd;
	}

	/// <summary>
	/// Banks the combo: for example 12 coins with a multiplier of 3 add 36.
	/// </summary>
	public void BreakCombo()
	{
		if(currentCombo <= 0f) { return; }

		currentScore += currentCombo * currentMultiplier;
		currentCombo = 0f;

		UNCGameAudioManager.instance.sfxComboBreak.Play();
	}

	/// <summary>
	/// The player is dying: the combo is banked and nothing more counts until a respawn or a new
	/// game. Safe to call on every frame of a death.
	/// </summary>
	public void HandleKill()
	{
		if(!isActive) { return; }

		BreakCombo();
		isActive = false;
	}

	/// <summary>
	/// Game over: the combo is banked, the high score kept and the score handed on.
	/// </summary>
	public void TallyScore()
	{
		BreakCombo();
		isActive = false;

		int score = Mathf.RoundToInt(currentScore);
		if(score > PlayerPrefs.GetInt(highScoreKey, 0))
		{
			PlayerPrefs.SetInt(highScoreKey, score);
		}

		Debug.Log("UNC score: " + score);

		if(onAchievementScore != null)
		{
			onAchievementScore(currentScore);
		}

		TokenManager.instance.AddProgress(currentScore / scoreForToken);

		UNCGameAudioManager.instance.voGameOver.Play();
		PanelManager.instance.ActivatePanel(scoreSummaryPanel);
	}
}
