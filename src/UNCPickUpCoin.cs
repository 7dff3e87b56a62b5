/*
 * Score coin pickup that borrows a coin from a pool and can be upgraded into a statue from a
 * second pool. A plain coin adds worth to the score combo and counts toward the coins-in-a-row
 * tracker. A statue adds 1 to the multiplier and is dequeued without counting. The upgraded flag
 * decides which pool Hide returns to.
 */
using UnityEngine;

public class UNCPickUpCoin : UNCPickUp
{
    #region Serialized Fields
    [SerializeField]
    private bool skipAchievementTracking;
    [SerializeField]
    private bool minigame;
    
    [SerializeField]
    protected bool forceUpgrade;
    #endregion

    private UNCCoinPoolPart poolCoin;
	private UNCStatuePoolPart poolStatue;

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
		if(upgraded)
		{
			UNCScoreManager.instance.AddMultiplier(1f);
            UNCGameAudioManager.instance.sfxPickUpStatue.Play();
        }
		else
		{
			UNCScoreManager.instance.AddScoreCombo(worth);

			if(minigame)
			{
				UNCGameAudioManager.instance.sfxPickUpCoinMinigame.Play();
			}
			else
			{
				UNCGameAudioManager.instance.sfxPickUpCoin.Play();
			}
		}

		if(!skipAchievementTracking)
		{
			// Check if object is within tracking queue
			if(UNCGamePickUpTrackerManager.instance.coinsInRowTracker.Contains(this))
			{
				// Check if the pickup is the next one in queue; otherwise reset tracker
				if(!UNCGamePickUpTrackerManager.instance.coinsInRowTracker.IsNextInQueue(this))
				{
					UNCGamePickUpTrackerManager.instance.coinsInRowTracker.achievement.ResetCounter();
				}

				// A statue keeps the queue order but does not add to the count.
				if(!upgraded)
				{
					UNCGamePickUpTrackerManager.instance.coinsInRowTracker.achievement.IncrementAchievementCounter(1);   
				}

				UNCGamePickUpTrackerManager.instance.coinsInRowTracker.DequeueToPickup(this);
			}
		}
		
		base.PickUp();
	}
	
	public override void Upgrade()
	{
		if(upgraded) { return; }
        
		poolStatue = UNCStatuePool.instance.GetStatue(transform);
		
		// With no free statue, the coin keeps showing unchanged.
		if(poolStatue == null) { return; }

		// Hide runs while upgraded is still false, so it returns the coin, not a statue.
		Hide();

		base.Upgrade();

        UNCGameAudioManager.instance.sfxPickUpUpgrade.Play();
		
		myParticleSystem = poolStatue.myParticleSystem;
		visual = poolStatue.visual;
		visualAnimation = poolStatue.visualAnimation;
		
		// After base.Show, whose SetVisible stops the particle.
		base.Show();
		
		myParticleSystem.Play();
	}

	public override void Show()
	{
        if (forceUpgrade && !upgraded)
        {
            // If no statue is free, Upgrade returns early and this coin is not shown at all.
            Upgrade();
            return;
        }
		poolCoin = UNCCoinPool.instance.GetCoin(transform);
		
		myParticleSystem = poolCoin.myParticleSystem;
		visual = poolCoin.visual;
		visualAnimation = poolCoin.visualAnimation;
		
		base.Show();
	}
	
	public override void Hide()
	{
		// base.Hide clears upgraded, so each branch returns its own pool part before calling it.
		if(upgraded)
		{
			if(poolStatue == null) { return; }
			UNCStatuePool.instance.ReturnStatue(poolStatue);
			poolStatue = null;
			base.Hide();
		}
		else
		{
			if(poolCoin == null) { return; }
			UNCCoinPool.instance.ReturnCoin(poolCoin);
			poolCoin = null;
			base.Hide();
		}
	}
}
