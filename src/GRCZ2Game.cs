/*
 * Runs a second timed minigame with the same start, stop and abort flow as the first: enable, send
 * analytics, initialize, intro with the skybox switched, then activate and start events and a
 * timer. Here the intro waits by polling clip 0, two achievements are reset at start, the GUI
 * panel is shown only after the start events, and the no-wall achievement is tested when the game
 * stops. While the timer runs, one countdown sound is played as each of the last whole seconds is
 * crossed. Listeners hear about each phase through the static events.
 */
using UnityEngine;
using System.Collections;
using System;

public class GRCZ2Game : GameBase
{
	public string gamePlayedPlayerPrefsID = "GRCZ2_Played";
	
	[SerializeField]
	private float	introDelay = 0.25f;
	
	public AnimationInfo[]	animInfo;
	
	public CheckBoolsAchievement[] hasPlayedAchievements;
	
	public float	timeLimit = 10.0f;
	
	/// <summary>
	/// Entry i-1 plays when the remaining time crosses i seconds, so n sounds cover the last n
	/// seconds; the last entry plays first.
	/// </summary>
	public string[] countdownSounds;
	
	/// <summary>
	/// Remaining time on the previous frame, used to detect when a whole second has been crossed;
	/// it is not reset at start, so on the first frame it holds 0 or a non-positive leftover from
	/// an earlier run.
	/// </summary>
	private float lastTime;
	
	public GameObject ingameCamera;
	public GameObject introObjectRoot;
	
	[SerializeField]
	private RotationConstraint	skyBoxConstraint;
	[SerializeField]
	private RotationConstraintSettings[]	skyBoxConstraintSetttings;
	
	[SerializeField]
	private FlurryEventBase[]	onGameStartFlurryEvents;
	[SerializeField]
	private FlurryEventBase[]	onGameEndFlurryEvents;
	
	public delegate void GameStateHandler();
	
	private bool	isInitialized;
	
	public static event GameStateHandler onGameStart;
	public static event GameStateHandler onGameEnd;
	
	public static event GameStateHandler onInitialize;
	public static event GameStateHandler onDeinitialize;
	
	public static event GameStateHandler onActivateGame;
	public static event GameStateHandler onDeactivateGame;
	
	public override Coroutine StartGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( StartGameRoutine() );
	}
	
	public override Coroutine SuspendGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( SuspendGameRoutine() );
	}
	
	public override Coroutine StopGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( StopGameRoutine() );
	}
	
	public override Coroutine AbortGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( AbortGameRoutine() );
	}
	
    public override Coroutine ResetPlayer( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
    {
		return behaviourToPlayFrom.StartCoroutine( ResetPlayerRoutine() );        
    }
	
	private IEnumerator StartGameRoutine()
	{
		gameObject.SetActive( true );
		
		//We AWAKE
		yield return null;
		
		
		foreach( FlurryEventBase flurryEvent in onGameStartFlurryEvents )
		{
			flurryEvent.DoFlurryEvent();
		}
		
		
		//Initialize
		Initialize();
		
		introObjectRoot.SetActive( true );
		ingameCamera.SetActive( false );
		
		yield return new WaitForSeconds( introDelay );
		
		// skyBoxConstraintSetttings needs at least two entries: 0 for the intro and 1 for play.
		skyBoxConstraint.ConfigureRotationConstraint( skyBoxConstraintSetttings[0] );
		
		//Reset Panel
		PanelManager.instance.ActivatePanel( string.Empty );
		
		//Start 
		animInfo[0].animationNode.Play( animInfo[0].animationName );
		
		PlayerPrefs.SetInt( gamePlayedPlayerPrefsID, 1 );
		
		yield return null;
		
		foreach( CheckBoolsAchievement achievement in hasPlayedAchievements )
		{
			achievement.CheckBools();
		}
		
		//Minigame starts with both Tie and Jacket on, therefore we need to reset the achievements.
		GRAchievementHandler.instance.ResetCZ2PickupAchievement();
		// The no-wall achievement is reset here and tested only in StopGameRoutine, so an aborted
		// game never tests it.
		GRAchievementHandler.instance.ResetCZ2NoWallAchievement();
		
		// Polls each frame until the intro clip stops; the game is not activated before then.
		while( animInfo[0].animationNode.IsPlaying( animInfo[0].animationName ) )
		{
			yield return null;
		}
		
		introObjectRoot.SetActive(false);
		ingameCamera.SetActive( true );
		
		skyBoxConstraint.ConfigureRotationConstraint( skyBoxConstraintSetttings[1] );
		
		if( onActivateGame != null )
		{
			onActivateGame();
		}
		if( onGameStart != null )
		{
			onGameStart();
		}
		
		// Unlike the first minigame, the GUI panel appears after onActivateGame and onGameStart
		// have been raised.
		PanelManager.instance.ActivatePanel( "GRCZ2GUI" );
		
		
		StartCoroutine( GameRoutine() );
	}
	
	private IEnumerator SuspendGameRoutine()
	{
		yield return null;
		
		//This Minigame Should not suspend
		
		Debug.LogError("MINIGAMES SHOULD NEVER BE SUSPENDED!");
	}
	
    private IEnumerator StopGameRoutine()
    {
		// Tested before the fade starts, while the scene is still active.
		GRAchievementHandler.instance.TestCZ2NoWallAchievement();
		
        yield return null;
    
    	yield return PanelManager.instance.ActivatePanel( "GRFadeOut" );
    	
		gameObject.SetActive( false );				//Disable us.
		
		
		if( onDeactivateGame != null )
		{
			onDeactivateGame();
		}
		
		
		foreach( FlurryEventBase flurryEvent in onGameEndFlurryEvents )
		{
			flurryEvent.DoFlurryEvent();
		}
		
		
		if( onGameEnd != null )
		{
			onGameEnd();
		}
		
		yield return null;
		
		Deinitialize();				//Destroy
    }
    
    private IEnumerator AbortGameRoutine()
    {
    	yield return PanelManager.instance.ActivatePanel( "GRFadeOut" );
    	
    	gameObject.SetActive( false );
    	
		
		if( onDeactivateGame != null )
		{
			onDeactivateGame();
		}
		
		
		foreach( FlurryEventBase flurryEvent in onGameEndFlurryEvents )
		{
			flurryEvent.DoFlurryEvent();
		}
		
		
		if( onGameEnd != null )
		{
			onGameEnd();
		}
		
		yield return null;
		
		Deinitialize();
    }
	
	private IEnumerator ResetPlayerRoutine()
	{
		yield return null;
	}
	
	private IEnumerator GameRoutine()
	{
		
		// Counts down instead of up; the loop ends on the first frame the remaining time reaches 0
		// or below.
		float timeRemaining = timeLimit;
		
		while( timeRemaining > 0.0f )
		{
			timeRemaining -= Time.deltaTime;
			
			// With 3 sounds, if the remaining time goes from 3.01 to 2.98, then at i = 3 lastTime
			// > 3 and remaining <= 3, so countdownSounds[2] plays; setting i to 0 and then
			// decrementing it ends the scan. At most one sound plays per frame, so if one frame
			// crosses two seconds only the higher one plays.
			if( timeRemaining <= countdownSounds.Length )
			{
				int i = countdownSounds.Length;
				while( i > 0  )
				{
					if( lastTime > i && timeRemaining <= i )
					{

						AudioManager.instance.Play( countdownSounds[ i - 1 ] );
						
						i=0;
					}
					
					i--;
				}
				
			}
			
			lastTime = timeRemaining;
			
			yield return null;
		}
		
		// Unlike the first minigame, there is no isPlaying flag to clear here.
		GRGameManager.instance.ReturnFromMinigame( this );
		
		
	}
	
	private void Initialize()
	{
		if( isInitialized )
		{
			return;
		}
		
		isInitialized = true;
		
		if( onInitialize != null )
		{
			onInitialize();
		}
	}
	
	private void Deinitialize()
	{
		if( !isInitialized )
		{
			return;
		}
		
		isInitialized = false;
		
		if( onDeinitialize != null )
		{
			onDeinitialize();
		}
	}
	
	[Serializable]
	public class AnimationInfo
	{
		public Animation animationNode; 
		public string animationName;
	}
}
