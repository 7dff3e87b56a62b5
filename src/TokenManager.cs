using UnityEngine;
using System;

/// <summary>
/// The player's tokens. Game overs and completed achievements add token progress, and each whole
/// token of progress becomes a token; the daily AR scan adds tokensPerScan. Tokens and progress
/// are saved. In a game's menu the boost buttons book free tokens; starting a run spends the booked
/// ones and turns on their boosts for that run. The token HUD shows the free tokens and the
/// progress towards the next one; in the main menu a click on it starts the daily token scan on the
/// images of scanImageIDs.
/// </summary>
public class TokenManager : MonoBehaviour
{
	public static TokenManager instance;
	
	public PanelTransitionContainer tokenHUD;
	public UILabel tokenLabel;
	public UISlider progressSlider;
	
	/// <summary>
	/// The boost buttons of a game's menu; a button left empty is a boost the game does not have.
	/// </summary>
	public BoostButtonController extraLifeButton;
	public BoostButtonController superOrbsButton;
	
	public int tokensPerScan = 1;
	/// <summary>
	/// The AR image targets of the daily token scan.
	/// </summary>
	public string[] scanImageIDs;
	
	/// <summary>
	/// The boosts of the current run, set by UseTokens.
	/// </summary>
	public bool extraLifeUnlocked { get; private set; }
	public bool superOrbsUnlocked { get; private set; }
	/// <summary>
	/// Set by the game when the run's extra life is spent; UseTokens clears it for the next run.
	/// </summary>
	public bool usedExtraLife { get; set; }
	
	private int bookedTokens;
	
	public int tokens
	{
		get { return PlayerPrefs.GetInt( "Tokens", 0 ); }
		private set { PlayerPrefs.SetInt( "Tokens", value ); }
	}
	
	/// <summary>
	/// The fraction of a token earned towards the next one, 0 up to below 1.
	/// </summary>
	public float progress
	{
		get { return PlayerPrefs.GetFloat( "TokenProgress", 0f ); }
		private set { PlayerPrefs.SetFloat( "TokenProgress", value ); }
	}
	
	/// <summary>
	/// True from a rewarded token scan until the end of that day.
	/// </summary>
	public bool waiting
	{
		get { return PlayerPrefs.GetString( "TokenScanDate", string.Empty ) == Today(); }
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		UpdateHUD();
	}
	
	void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	public void PlayIn()
	{
		UpdateHUD();
		if( tokenHUD != null )
		{
			tokenHUD.TransitionIn();
		}
	}
	
	public void PlayOut()
	{
		if( tokenHUD != null )
		{
			tokenHUD.TransitionOut();
		}
	}
	
	/// <summary>
	/// Adds a fraction of a token; e.g. 0.7 on top of 0.5 gives one token and leaves 0.2.
	/// </summary>
	public void AddProgress( float tokenProgress )
	{
		if( tokenProgress <= 0f )
		{
			return;
		}
		
		float newProgress = progress + tokenProgress;
		int newTokens = Mathf.FloorToInt( newProgress );
		tokens += newTokens;
		progress = newProgress - newTokens;
		UpdateHUD();
	}
	
	/// <summary>
	/// A newly completed achievement adds its progressValue as token progress.
	/// </summary>
	public void AddAchievementToQueue( AchievementInfo achievement )
	{
		AddProgress( achievement.progressValue );
	}
	
	/// <summary>
	/// A click on the token HUD opens the daily token scan's intro; its start (MainMenuManager.ShowAR)
	/// refuses it while waiting.
	/// </summary>
	void OnClick()
	{
		if( MainMenuManager.instance != null )
		{
			MainMenuManager.instance.InitializeAR( scanImageIDs, ARScanType.Tokens );
		}
	}
	
	/// <summary>
	/// A rewarded token scan; once a day, so a scan while waiting adds nothing.
	/// </summary>
	public void MadeScan()
	{
		if( waiting )
		{
			return;
		}
		
		tokens += tokensPerScan;
		PlayerPrefs.SetString( "TokenScanDate", Today() );
		UpdateHUD();
	}
	
	/// <summary>
	/// Books a free token for a boost; false when every token is booked already.
	/// </summary>
	public bool BookToken()
	{
		if( tokens - bookedTokens < 1 )
		{
			return false;
		}
		
		bookedTokens++;
		UpdateHUD();
		return true;
	}
	
	public void Release1Booked()
	{
		if( bookedTokens > 0 )
		{
			bookedTokens--;
			UpdateHUD();
		}
	}
	
	/// <summary>
	/// Starts a run: the booked tokens are spent, their boosts are on for this run, and the boost
	/// buttons are unchecked, so the next run has no boost unless booked again.
	/// </summary>
	public void UseTokens()
	{
		extraLifeUnlocked = IsBooked( extraLifeButton );
		superOrbsUnlocked = IsBooked( superOrbsButton );
		usedExtraLife = false;
		
		tokens -= bookedTokens;
		bookedTokens = 0;
		
		if( extraLifeUnlocked )
		{
			extraLifeButton.checkbox.isChecked = false;
		}
		if( superOrbsUnlocked )
		{
			superOrbsButton.checkbox.isChecked = false;
		}
		UpdateHUD();
	}
	
	private bool IsBooked( BoostButtonController boostButton )
	{
		return boostButton != null && boostButton.state;
	}
	
	private void UpdateHUD()
	{
		if( tokenLabel != null )
		{
			tokenLabel.text = ( tokens - bookedTokens ).ToString();
		}
		if( progressSlider != null )
		{
			progressSlider.sliderValue = progress;
		}
	}
	
	private static string Today()
	{
		return DateTime.Now.ToString( "yyyy-MM-dd" );
	}
}
