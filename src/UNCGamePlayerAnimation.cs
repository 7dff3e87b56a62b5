/*
 * Drives the player's legacy Animation component through named clip wrappers grouped as run,
 * balance and climb. A single instance registers itself in Awake and subscribes to game
 * initialization. While initialized, it stops every group and replays the hip reset on each player
 * reset. Start writes each wrapper's layer into its clip state, and other code calls the Close,
 * Pause and Resume groups directly.
 */
using UnityEngine;
using System;

public class UNCGamePlayerAnimation : MonoBehaviour
{
	/// <summary>
	/// Serializable wrapper for one clip name on the shared Animation; each property reads or
	/// writes that clip's state by name on every access.
	/// </summary>
	[System.Serializable]
	public class PlayerAnimation
	{
		#region Serialized Fields
		public Animation drakeAnimation;
		public string animationName = string.Empty;
		public int layer;
		public float defaultWeight;
		public playBehaviours playBehaviour;
		#endregion

		public PlayerAnimation(Animation drakeAnim)
		{
			drakeAnimation = drakeAnim;
		}
		
		public bool isPlaying
		{
			// Reads the clip state straight from the shared Animation, so nothing is cached in the
			// wrapper.
			get { return drakeAnimation.IsPlaying(animationName); }
			private set{}
		}
		public float weight
		{
			get { return drakeAnimation[animationName].weight; }
			set{ drakeAnimation[animationName].weight = value; }
		}
		public float length
		{
			get { return drakeAnimation[animationName].length; }
			private set{}
		}
		public float time
		{
			get { return drakeAnimation[animationName].time; }
			set{ drakeAnimation[animationName].time = value; }
		}
		public float speed
		{
			get { return drakeAnimation[animationName].speed; }
			set{ drakeAnimation[animationName].speed = value; }
		}
		
		public void Play()
		{
			// With restart, a clip that is already playing is rewound to time zero before Play;
			// with keepPlaying, Play lets it run on from where it is.
			if(playBehaviour == playBehaviours.restart && drakeAnimation.IsPlaying(animationName))
			{
				Rewind();
			}
			
			drakeAnimation.Play(animationName);
		}
		public void Stop(){ drakeAnimation.Stop(animationName); }
		public bool IsPlaying(){ return drakeAnimation.IsPlaying(animationName); }
		public void Rewind(){ drakeAnimation.Rewind(animationName); }
		public void CrossFade(){ drakeAnimation.CrossFade(animationName); }
		public void CrossFade(float fadeLength){ drakeAnimation.CrossFade(animationName, fadeLength); }
		public void CrossFadeQueued(){ drakeAnimation.CrossFadeQueued(animationName); }
		public void CrossFadeQueued(float fadeLength){ drakeAnimation.CrossFadeQueued(animationName, fadeLength); }
		
		float pauseSpeed = 1;
		/// <summary>
		/// Saves the current speed and sets it to 0; calling Pause twice saves the 0, so Pause and
		/// Resume calls must alternate.
		/// </summary>
		public void Pause()
		{
			pauseSpeed = drakeAnimation[animationName].speed;
			drakeAnimation[animationName].speed = 0;
		}
		
		/// <summary>
		/// Without an earlier Pause, this sets the speed to the initial 1.
		/// </summary>
		public void Resume(){ drakeAnimation[animationName].speed = pauseSpeed; }
		
		/// <summary>
		/// Copies the serialized layer into the clip state, since none of the properties above set
		/// it.
		/// </summary>
		public void WriteLayer()
		{
			drakeAnimation[animationName].layer = layer;
		}
	}

    #region Serialized Fields
	public Animation drakeAnimation;
    [Space]
    public PlayerAnimation idle;
    public PlayerAnimation run;
    public PlayerAnimation runRoll;
    public PlayerAnimation runJump;
    public PlayerAnimation runHit;
    public PlayerAnimation runHitLow;
    public PlayerAnimation runLeft;
    public PlayerAnimation runRight;
    [Space]
    public PlayerAnimation balance;
    public PlayerAnimation balanceLowLeft;
    public PlayerAnimation balanceLowRight;
    public PlayerAnimation balanceHighLeft;
    public PlayerAnimation balanceHighRight;
    public PlayerAnimation balanceFallLeft;
    public PlayerAnimation balanceFallRight;
    [Space]
    public PlayerAnimation climbHang;
    public PlayerAnimation climbJump;
    public PlayerAnimation climbFall;
    public PlayerAnimation climbUp;
    public PlayerAnimation climbIntro;
    public PlayerAnimation climbJog;
#endregion

    /// <summary>
    /// Editor menu action that copies the shared Animation reference into all 21 wrappers, each of
    /// which needs it before its calls work.
    /// </summary>
    [ContextMenu("AssignDrakeAnimationToPlayerAnimations")]
    private void AssignDrakeAnimationToPlayerAnimations() {
        idle.drakeAnimation = drakeAnimation;
        run.drakeAnimation = drakeAnimation;
        runJump.drakeAnimation = drakeAnimation;
        runRoll.drakeAnimation = drakeAnimation;        
        runHit.drakeAnimation = drakeAnimation;
        runHitLow.drakeAnimation = drakeAnimation;
        runLeft.drakeAnimation = drakeAnimation;
        runRight.drakeAnimation = drakeAnimation;
        balance.drakeAnimation = drakeAnimation;
        balanceLowLeft.drakeAnimation = drakeAnimation;     
        balanceLowRight.drakeAnimation = drakeAnimation;
        balanceHighLeft.drakeAnimation = drakeAnimation;
        balanceHighRight.drakeAnimation = drakeAnimation;
        balanceFallLeft.drakeAnimation = drakeAnimation;
        balanceFallRight.drakeAnimation = drakeAnimation;
        climbHang.drakeAnimation = drakeAnimation;
        climbJump.drakeAnimation = drakeAnimation;      
        climbFall.drakeAnimation = drakeAnimation;
        climbUp.drakeAnimation = drakeAnimation;
        climbIntro.drakeAnimation = drakeAnimation;
        climbJog.drakeAnimation = drakeAnimation;
    }

	public static UNCGamePlayerAnimation instance;

	void Awake()
	{
		// A second copy removes only this component, leaving its GameObject, and never subscribes.
		if(instance != null)
		{
			Destroy(this);
			return;
		}
		
		instance = this;
		
		UNCGame.onInitialize += Initialize;
		UNCGame.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy()
	{
		UNCGame.onInitialize -= Initialize;
		UNCGame.onDeinitialize -= Deinitialize;
		// Also drops the player reset subscription in case the game never deinitialized.
		Deinitialize();
	}

	void Initialize()
	{
		// Player resets close the clips only between initialize and deinitialize.
		UNCGame.onPlayerReset += CloseAll;
	}
	
	void Deinitialize()
	{
		UNCGame.onPlayerReset -= CloseAll;
	}
	
	void CloseAll()
	{
		CloseRun();
		CloseClimb();
		CloseBalance();
		
		CloseDeath();
	}

	void Start()
	{
		// Start runs once, before this object's first Update, so each clip gets its layer up
		// front.
		WriteLayers();
	}
	
	void WriteLayers()
	{
		idle.WriteLayer();
		run.WriteLayer();
		runJump.WriteLayer();
		runRoll.WriteLayer();
		runHit.WriteLayer();
		runHitLow.WriteLayer();
		runLeft.WriteLayer();
		runRight.WriteLayer();
		balance.WriteLayer();
		balanceLowLeft.WriteLayer();
		balanceLowRight.WriteLayer();
		balanceHighLeft.WriteLayer();
		balanceHighRight.WriteLayer();
		balanceFallLeft.WriteLayer();
		balanceFallRight.WriteLayer();
		climbHang.WriteLayer();
		climbJump.WriteLayer();
		climbFall.WriteLayer();
		climbUp.WriteLayer();
		climbIntro.WriteLayer();
		climbJog.WriteLayer();
	}

	public void CloseRun()
	{
		// Only the one-off run clips stop here; idle and run are left playing.
		Stop(runJump.animationName);
		Stop(runRoll.animationName);
		Stop(runHit.animationName);
		Stop(runHitLow.animationName);
		Stop(runLeft.animationName);
		Stop(runRight.animationName);
	}
	
	public void CloseBalance()
	{
		Stop(balance.animationName);
		Stop(balanceLowLeft.animationName);
		Stop(balanceLowRight.animationName);
		Stop(balanceHighLeft.animationName);
		Stop(balanceHighRight.animationName);
		Stop(balanceFallLeft.animationName);
		Stop(balanceFallRight.animationName);
	}
	
	public void CloseClimb()
	{
		Stop(climbJog.animationName);
		Stop(climbHang.animationName);
		Stop(climbJump.animationName);
		Stop(climbFall.animationName);
		Stop(climbUp.animationName);
		Stop(climbIntro.animationName);
	}
	
	/// <summary>
	/// Pauses all 21 wrappers, including those not playing, and each saves its own speed.
	/// </summary>
	public void PauseAll()
	{
		idle.Pause();
		run.Pause();
		runRoll.Pause();
		runJump.Pause();
		runHit.Pause();
		runHitLow.Pause();
		runLeft.Pause();
		runRight.Pause();
		balance.Pause();
		balanceLowLeft.Pause();
		balanceLowRight.Pause();
		balanceHighLeft.Pause();
		balanceHighRight.Pause();
		balanceFallLeft.Pause();
		balanceFallRight.Pause();
		climbHang.Pause();
		climbJump.Pause();
		climbFall.Pause();
		climbUp.Pause();
		climbIntro.Pause();
		climbJog.Pause();
	}

	public void ResumeAll()
	{
		idle.Resume();
		run.Resume();
		runRoll.Resume();
		runJump.Resume();
		runHit.Resume();
		runHitLow.Resume();
		runLeft.Resume();
		runRight.Resume();
		balance.Resume();
		balanceLowLeft.Resume();
		balanceLowRight.Resume();
		balanceHighLeft.Resume();
		balanceHighRight.Resume();
		balanceFallLeft.Resume();
		balanceFallRight.Resume();
		climbHang.Resume();
		climbJump.Resume();
		climbFall.Resume();
		climbUp.Resume();
		climbIntro.Resume();
		climbJog.Resume();
	}

	/// <summary>
	/// Stopping a playing clip also rewinds it, so the following Play starts the hip reset from its
	/// first frame.
	/// </summary>
	public void CloseDeath()
	{
		if(drakeAnimation.IsPlaying("ResetHip"))
		{
			Debug.Log("Stoping before playing");
			drakeAnimation.Stop("ResetHip");
		}
		
		drakeAnimation.Play("ResetHip");
	}

	/// <summary>
	/// Stops a clip by name only if it is playing, so closing a group leaves clips that are not
	/// running alone.
	/// </summary>
	void Stop(string animName)
	{
		if(drakeAnimation.IsPlaying(animName))
		{
			drakeAnimation.Stop(animName);
		}
	}
	
	/// <summary>
	/// Chooses what PlayerAnimation.Play does when its clip is already playing.
	/// </summary>
	public enum playBehaviours
	{
		keepPlaying,
		restart
	}
}
