/*
 * Energy orb pickup that borrows its visuals from a shared orb pool while shown, and returns them
 * on hide, on minigame start and on game end. Each time it is shown it may become a super orb,
 * which grants superValue instead of worth and has its own visual, particle and halo. Picking it
 * up also advances or resets the in-a-row tracker.
 */
using UnityEngine;

public class UNCPickUpCZ : UNCPickUp
{
    #region Serialized Fields
    [SerializeField]
    private float superChance;
    [SerializeField]
    private int superValue;
    #endregion

    private bool usingSuper;
	
	private ParticleSystem mySuperParticleSystem;
	private Renderer superVisual;
	private Animation superAnimation;
	private GameObject superHalo;

	private UNCCZOrbPoolPart poolOrb;


	protected override void Initialize()
	{
		base.Initialize();
		
		UNCGameManager.onMinigameStarting += this.Hide;
		UNCGame.onGameEnd += this.Hide;
	}
	
	protected override void Deinitialize()
	{
		base.Deinitialize();
		
		UNCGameManager.onMinigameStarting -= this.Hide;
		UNCGame.onGameEnd -= this.Hide;
	}
	
	protected override void PickUp()
	{
		if(usingSuper)
		{
			SpecialPowerManager.instance.AddSpecialPower(superValue);
			UNCGameAudioManager.instance.sfxPickUpGiantCZOrb.Play();
		}
		else
		{
			SpecialPowerManager.instance.AddSpecialPower(worth);
			UNCGameAudioManager.instance.sfxPickUpCZOrb.Play();
		}

		if(UNCGamePickUpTrackerManager.instance.czInRowTracker.Contains(this))
		{
			// Taking an orb out of queued order resets the in-a-row count before this pickup
			// counts as 1.
			if(!UNCGamePickUpTrackerManager.instance.czInRowTracker.IsNextInQueue(this))
			{
				Debug.Log("Wasn't next in queue!");
				UNCGamePickUpTrackerManager.instance.czInRowTracker.achievement.ResetCounter();
			}
			
			UNCGamePickUpTrackerManager.instance.czInRowTracker.achievement.IncrementAchievementCounter(1);

			UNCGamePickUpTrackerManager.instance.czInRowTracker.DequeueToPickup(this);
		}
		else
		{
			Debug.Log("CZ not in queue!");
		}
		
		base.PickUp();
	}

	public override void Show()
	{
		// Returns an orb that is still held, so one pickup never holds two pool orbs.
		if(poolOrb != null) { Hide(); }

		poolOrb = UNCCZOrbPool.instance.GetOrb(transform);
		
		// When the pool is empty, nothing is shown.
		if(poolOrb == null) { return; }

		myParticleSystem = poolOrb.myParticleSystem;
		visual = poolOrb.visual;
		visualAnimation = poolOrb.visualAnimation;
		
		mySuperParticleSystem = poolOrb.mySuperParticleSystem;
		superVisual = poolOrb.superVisual;
		superAnimation = poolOrb.superAnimation;
		superHalo = poolOrb.superHalo;

		// base.Show runs SetVisible, which picks usingSuper, so the object toggling below must
		// come after it.
		base.Show();

		if(usingSuper)
		{
			myParticleSystem.gameObject.SetActive(false);
			visual.gameObject.SetActive(false);
			
			mySuperParticleSystem.gameObject.SetActive(true);
			superVisual.gameObject.SetActive(true);
			superHalo.SetActive(true);
		}
		else
		{
			mySuperParticleSystem.gameObject.SetActive(false);
			superVisual.gameObject.SetActive(false);
			superHalo.SetActive(false);
			
			myParticleSystem.gameObject.SetActive(true);
			visual.gameObject.SetActive(true);
		}
	}
	
	public override void Hide()
	{
		// Without a held orb there is nothing to return, so repeated Hide calls from events are
		// ignored.
		if(poolOrb == null) { return; }

		UNCCZOrbPool.instance.ReturnOrb(poolOrb);

		poolOrb = null;
		
		base.Hide();
	}
	
	public override void StartHide()
	{
		// A super orb's particle is the one that shows and is waited for.
		if(usingSuper) { myParticleSystem = mySuperParticleSystem; }
		base.StartHide();
		superVisual.enabled = false;
	}
	
	protected override void SetVisible(bool visible)
	{
		base.SetVisible(visible);
		superVisual.enabled = false;
		
		// Super orbs need the unlock; with superChance 0.1, a Random.value of 0.07 makes this a
		// super orb and 0.5 does not.
		if(visible && TokenManager.instance.superOrbsUnlocked)
		{
			float random = Random.value;
			
			if(random < superChance)
			{
				visual.enabled = false;
				superVisual.enabled = true;
				usingSuper = true;
			}
			else
			{
				usingSuper = false;
			}
		}
		else
		{
			usingSuper = false;
		}
	}
}
