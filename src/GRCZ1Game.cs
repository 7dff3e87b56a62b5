/*
 * Runs a timed minigame in which each public entry point starts a private coroutine on the
 * caller's MonoBehaviour. Starting enables the object, sends start analytics events and raises the
 * static initialize event once. It then plays an intro clip with the intro root shown and the
 * in-game camera hidden, switches camera, skybox rotation settings and GUI panel, and waits for a
 * second clip before raising the activate and start events and launching the timer. When timeLimit
 * seconds of frame time have passed, the timer hands control back to the game manager. Stop and
 * abort fade out, disable the object, raise the deactivate and end events, and deinitialize one
 * frame later.
 */
using UnityEngine;
using System.Collections;
using System;

public class GRCZ1Game : GameBase
{
	public string gamePlayedPlayerPrefsID = "GRCZ1_Played";
	
	[SerializeField]
	private float	introDelay = 0.25f;
	
	public AnimationInfo[]	animInfo;
	
	public CheckBoolsAchievement[] hasPlayedAchievements;
	
	public float	timeLimit = 10.0f;
	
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
	
	/// <summary>
	/// True only while GameRoutine's timer is counting; it is false during the intro and after the
	/// time runs out.
	/// </summary>
	public bool	isPlaying{ get; private set; }
	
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
	
    public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1)
    {
		return behaviourToPlayFrom.StartCoroutine(ResetPlayerRoutine());        
    }
	
	private void Awake()
	{
		// Puts the clips at indexes 1 and 2 on animation layer 5, so when played they take
		// priority over clips on lower layers of the same Animation; animInfo needs at least three
		// entries here and four once StartGameRoutine runs.
		animInfo[1].animationNode[animInfo[1].animationName].layer = 5;
		animInfo[2].animationNode[animInfo[2].animationName].layer = 5;
	}
	
	private IEnumerator StartGameRoutine()
	{
		// Stays false through the whole intro; only GameRoutine sets it true.
		isPlaying = false;
		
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
		
		// The intro objects are shown for introDelay seconds before the intro skybox settings and
		// clip are applied.
		yield return new WaitForSeconds( introDelay );
		
		// skyBoxConstraintSetttings must hold at least two entries: index 0 is used during the
		// intro and index 1 once the in-game camera is on.
		skyBoxConstraint.ConfigureRotationConstraint( skyBoxConstraintSetttings[0] );
		
		//Reset Panel
		PanelManager.instance.ActivatePanel( string.Empty );
		
		//Start 
		animInfo[0].animationNode.Play( animInfo[0].animationName );
		
		// The played flag is written before the frame wait, so the hasPlayed achievements checked
		// below can see it.
		PlayerPrefs.SetInt( gamePlayedPlayerPrefsID, 1 );
		
		yield return null;
		
		foreach( CheckBoolsAchievement achievement in hasPlayedAchievements )
		{
			achievement.CheckBools();
		}
		
		//Minigame starts with both Tie and Jacket on, therefore we need to reset the achievements.
		GRAchievementHandler.instance.ResetCZ1PickupAchievement();
		
		animInfo[1].animationNode[animInfo[1].animationName].layer = 5;
		
		// Waits for the intro clip's full length in seconds, rather than polling IsPlaying as is
		// done for clip 1 below.
		yield return new WaitForSeconds(animInfo[0].animationNode[animInfo[0].animationName].length);
		
		introObjectRoot.SetActive(false);
		
		ingameCamera.SetActive( true );
		
		skyBoxConstraint.ConfigureRotationConstraint( skyBoxConstraintSetttings[1] );
		
		PanelManager.instance.ActivatePanel( "GRCZ1GUI" );
		// Clip 3 is started but not waited for; only clip 1 below holds back the activate and
		// start events.
		animInfo[3].animationNode.Play( animInfo[3].animationName );
		
		animInfo[1].animationNode.Play( animInfo[1].animationName );
		// Polls once per frame until clip 1 stops, so listeners of onActivateGame and onGameStart
		// run only after it has finished.
		while( animInfo[1].animationNode.IsPlaying( animInfo[1].animationName ) )
		{
			yield return null;
		}
		
		if( onActivateGame != null )
		{
			onActivateGame();
		}
		
		if( onGameStart != null )
		{
			onGameStart();
		}
		
		// Started on this component, so the timer keeps running only while this object stays
		// active.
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
		// Cleared first, so isPlaying is false while the end clip and the fade run.
		isPlaying = false;
		
		//Start end anim
		animInfo[2].animationNode.Play( animInfo[2].animationName );
    	
        //Do GUI fade
        //Wait for finish
    	yield return PanelManager.instance.ActivatePanel( "GRFadeOut" );
    	
    	//Disable us.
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
		
		// Deinitialize runs one frame after the end events, after the object has already been
		// disabled.
		yield return null;
		
		//Destroy
		Deinitialize();
    }
    
    private IEnumerator AbortGameRoutine()
    {
    	// Abort follows the same order as stop but plays no end clip.
    	isPlaying = false;
    	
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
		
		//Destroy
		Deinitialize();
    }
	
	/// <summary>
	/// Resetting the player does nothing in this minigame beyond waiting one frame.
	/// </summary>
	private IEnumerator ResetPlayerRoutine()
	{
		yield return null;
	}
	
	/// <summary>
	/// Adds up Time.deltaTime each frame; with timeLimit 10 at a steady 60 fps this takes about 600
	/// frames before the game manager is told to return.
	/// </summary>
	private IEnumerator GameRoutine()
	{
		isPlaying = true;
		
		float timeElapsed = 0.0f;
		
		while( timeElapsed < timeLimit )
		{
			timeElapsed += Time.deltaTime;
			
			yield return null;
		}
		
		GRGameManager.instance.ReturnFromMinigame( this );
		
		isPlaying = false;
	}
	
	/// <summary>
	/// Guarded so that onInitialize is raised only once between two Deinitialize calls, however
	/// often a start runs.
	/// </summary>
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
	
	/// <summary>
	/// Mirrors Initialize: onDeinitialize is raised only if Initialize ran since the last
	/// deinitialize.
	/// </summary>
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
	
	/// <summary>
	/// Pairs an Animation component with the name of one of its clips. Index 0 is the intro, 1 is
	/// played after the intro, 2 is the end clip and 3 is played with the GUI.
	/// </summary>
	[Serializable]
	public class AnimationInfo
	{
		public Animation animationNode; 
		public string animationName;
	}
}
