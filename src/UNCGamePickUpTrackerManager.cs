using UnityEngine;

/// <summary>
/// Singleton holding the coins-in-a-row and orbs-in-a-row trackers. Both start empty on each game
/// start.
/// </summary>
public class UNCGamePickUpTrackerManager : MonoBehaviour
{
	public static UNCGamePickUpTrackerManager instance;

	public UNCGamePickUpTracker coinsInRowTracker;
	public UNCGamePickUpTracker czInRowTracker;

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;

		UNCGame.onPlayerReset += PlayerReset;
	}

	void OnDestroy()
	{
		UNCGame.onPlayerReset -= PlayerReset;
	}

	void PlayerReset()
	{
		coinsInRowTracker.Clear();
		czInRowTracker.Clear();
	}
}
