/*
 * Drives the main game, whose start has three paths chosen by isStarted and the variant: first
 * start, respawn (variant 1) with a spawn animation and a gravity change, and plain resume.
 * Suspend deactivates and deinitializes without a fade and keeps isStarted, so the next start
 * resumes. Stop and abort clear isStarted, fade out, raise the end events, deinitialize and then
 * disable the object. A player reset raises die, reset and alive one frame apart. Other components
 * follow all these phases only through the static events.
 */
using UnityEngine;
using System.Collections;
using System;

public class GRGame : GameBase
{
	public AnimationInfo[] suspensionAnimations;
	public AnimationInfo[] resumeAnimations;
	
	/// <summary>
	/// Hidden at every start and shown and played only on the respawn path.
	/// </summary>
	public Animation spawnPoint;
	
	/// <summary>
	/// Hidden during respawn until 0.2 seconds after the spawn animation starts.
	/// </summary>
	public Renderer[] playerRenderers;
	
	public GRPlayerController playerController;
	
	[SerializeField]
	private FlurryEventBase[]	onGameStartFlurryEvents;
	[SerializeField]
	private FlurryEventBase[]	onGameEndFlurryEvents;
	
	private float countdownTransitionLength;
	
	public delegate void GameStateHandler();
	
	private bool	isInitialized;
	/// <summary>
	/// Set by the first start and cleared by stop and abort; while it is set, StartGame takes one
	/// of the resume paths.
	/// </summary>
	private bool	isStarted;
	
	public static event GameStateHandler onGameStart;
	public static event GameStateHandler onGameEnd;
	public static event GameStateHandler onGameAbort;
	public static event GameStateHandler onGameInitialSetup;
	
	public static event GameStateHandler onPlayerReset;
	
	public static event GameStateHandler onPlayerDie;
	public static event GameStateHandler onPlayerAlive;
	
	public static event GameStateHandler onInitialize;
	public static event GameStateHandler onDeinitialize;
	
	public static event GameStateHandler onActivateGame;
	public static event GameStateHandler onDeactivateGame;
	
	public override Coroutine StartGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( StartGameRoutine( variant ) );
	}
	
	public override Coroutine SuspendGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( SuspendGameRoutine( variant ) );
	}
	
	public override Coroutine StopGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( StopGameRoutine() );
	}
	
	public override Coroutine AbortGame( MonoBehaviour behaviourToPlayFrom, int variant = -1 )
	{
		return behaviourToPlayFrom.StartCoroutine( AbortGameRoutine() );
	}
	
    /// <summary>
    /// Unlike the other entry points the variant has no default here; the routine only waits one
    /// frame.
    /// </summary>
    public override Coroutine KillPlayer( MonoBehaviour behaviourToPlayFrom, int variant )
    {
    	return behaviourToPlayFrom.StartCoroutine( KillPlayerRoutine() );
    }
    
    public override Coroutine ResetPlayer(MonoBehaviour behaviourToPlayFrom, int variant = -1)
    {
		return behaviourToPlayFrom.StartCoroutine(ResetPlayerRoutine());        
    }
	
	private IEnumerator StartGameRoutine( int resumeAnimationID )
	{
	
		spawnPoint.gameObject.SetActive( false );
	
		if( !isStarted )
		{
		
			isStarted = true;
		
			//We Enable
			gameObject.SetActive( true );
			
			// Analytics fire before the frame wait here, so they run on the first frame of the
			// start.
			foreach( FlurryEventBase flurryEvent in onGameStartFlurryEvents )
			{
				flurryEvent.DoFlurryEvent();
			}
			
			//We AWAKE
			yield return null;
			
			
			//Initialize
			Initialize();
			
			//We START
			yield return null;
			
			
			// onGameInitialSetup and onGameStart are raised only on the first start, never on the
			// resume paths.
			if( onGameInitialSetup != null )
			{
				onGameInitialSetup();
			}
			
			PanelManager.instance.ActivatePanel( "GRGUI" );
			
			//Notify game is about to begin and enable mobs
			if( onActivateGame != null )
			{
				onActivateGame();
			}
			else
			{
				Debug.Log("No activate");
			}
	
			if( onGameStart != null )
			{
				onGameStart();
			}
			else
			{
				Debug.Log("No game start");
			}
		}
		else if( resumeAnimationID == 1 ) //if game already started & player in respawn state, start game after animation is complete.
		{
			foreach( Renderer r in playerRenderers )
			{
				r.enabled = false;
			} 
			
			//We Enable
			gameObject.SetActive( true );
			
			//We AWAKE
			yield return null;
			
			//Initialize
			Initialize();
			
			yield return null;
			
			//Player Reset
			yield return StartCoroutine( ResetPlayerRoutine() );
		
			// Waits for the cleared panel, so the spawn animation starts only after it.
			yield return PanelManager.instance.ActivatePanel( string.Empty );
			
			spawnPoint.gameObject.SetActive( true );
			spawnPoint.Play();
			// The player reappears 0.2 seconds into the spawn animation.
			yield return new WaitForSeconds(0.2f);
			
			
			foreach( Renderer r in playerRenderers )
			{
				r.enabled = true;
			}
			
			//Notify game is about to begin and enable mobs
			if( onActivateGame != null )
			{
				onActivateGame();
			}
			else
			{
				Debug.Log("No activate");
			}
			
			PanelManager.instance.ActivatePanel( "GRGUI" );
			
			yield return null;

			// Gravity is set to Up one frame after the GUI panel is activated, after the mobs have
			// been enabled.
			playerController.ChangeGravity( GRPlayerController.GravityDirection.Up, true );
		
			
			
		}
		else
		{
			//We Enable
			gameObject.SetActive( true );
		
			//We AWAKE
			yield return null;
			
			
		
		
			//Initialize
			Initialize();
			
			//We START
			yield return null;
			
			//Player Reset
			yield return StartCoroutine( ResetPlayerRoutine() );
		
			
			
			PanelManager.instance.ActivatePanel( "GRGUI" );
			
			//Notify game is about to begin and enable mobs
			if( onActivateGame != null )
			{
				onActivateGame();
			}
			else
			{
				Debug.Log("No activate");
			}
		}
	}
	
	/// <summary>
	/// Keeps isStarted set, so the following StartGame takes a resume path; the passed ID is not
	/// used.
	/// </summary>
	private IEnumerator SuspendGameRoutine( int suspensionAnimationID )
	{
		if( onDeactivateGame != null )
		{
			onDeactivateGame();
		}
		else
		{
			Debug.Log("No deactivate");
		}
		
		//Disable us.
		gameObject.SetActive( false );
		
		yield return null;
		
		Deinitialize();
	}
	
    private IEnumerator StopGameRoutine()
    {
		// Cleared first, so a later StartGame runs the full first-start path again.
		isStarted = false;
		
        foreach( FlurryEventBase flurryEvent in onGameEndFlurryEvents )
		{
			flurryEvent.DoFlurryEvent();
		}
		
		yield return PanelManager.instance.ActivatePanel( "GRFadeOut" );
    	
		
		if( onDeactivateGame != null )
		{
			onDeactivateGame();
		}
		else
		{
			Debug.Log("No deactivate");
		}
		
		if( onGameEnd != null )
		{
			onGameEnd();
		}
		else
		{
			Debug.Log("No game end");
		}
		
		yield return null;
		
		// Deinitialize runs before the object is disabled, the reverse of the order in the
		// minigames.
		Deinitialize();
		
		//Disable us.
    	gameObject.SetActive( false );
    }
    
    private IEnumerator AbortGameRoutine()
    {
    	isStarted = false;
    	
    	foreach( FlurryEventBase flurryEvent in onGameEndFlurryEvents )
		{
			flurryEvent.DoFlurryEvent();
		}
    	
    	// Skips the fade if that panel is already shown, comparing panels by name.
    	if( PanelManager.instance.currentPanel != "GRFadeOut" )
    	{
    		yield return PanelManager.instance.ActivatePanel( "GRFadeOut" );
    	}
    	
    	// Initializing first means the Deinitialize below raises onDeinitialize even after a
    	// suspend, which has already deinitialized.
    	Initialize();
		
    	
    	
		
		if( onDeactivateGame != null )
		{
			onDeactivateGame();
		}
		else
		{
			Debug.Log("No deactivate");
		}
		
		// Abort raises onGameAbort and then onGameEnd, so end listeners run for both stop and
		// abort.
		if( onGameAbort != null )
		{
			onGameAbort();
		}
		else
		{
			Debug.Log("No game abort");
		}
		
		if( onGameEnd != null )
		{
			onGameEnd();
		}
		else
		{
			Debug.Log("No game end");
		}
		
		yield return null;
		
		Deinitialize();
		
		//Disable us.
    	gameObject.SetActive( false );
    }
	
	private IEnumerator KillPlayerRoutine()
	{
		yield return null;
	}
	
	/// <summary>
	/// Raises die, reset and alive in that order, one frame apart, so each group of listeners sees
	/// the previous step done.
	/// </summary>
	private IEnumerator ResetPlayerRoutine()
	{
		if( onPlayerDie != null )
		{
			onPlayerDie();
		}
		
		yield return null;
		
		
		if( onPlayerReset != null )
		{
			onPlayerReset();
		}
		
		yield return null;
		
		
		if( onPlayerAlive != null )
		{
			onPlayerAlive();
		}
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
