/*
 * Singleton holding booster flags; at each game end only usedExtraLife is cleared, while the
 * unlocked flags persist.
 */
using UnityEngine;

public class UNCBoosterManager : MonoBehaviour 
{
	[HideInInspector] public bool extraLifeUnlocked = false;
	[HideInInspector] public bool usedExtraLife = false;
	[HideInInspector] public bool superOrbsUnlocked = false;
	[HideInInspector] public static UNCBoosterManager instance;

	void Awake()
	{
		if (instance != null)
		{
			// There is already another instance of this script!
			// Destroy this instance
			Destroy(this);
			// Returning here keeps a duplicate from also subscribing to onGameEnd.
			return;
		}
		else
		{
			instance = this;
		}
		UNCGame.onGameEnd += ResetBoosterManager;
	}

	void OnDestroy()
	{
		// Unsubscribing keeps the static event from calling into a destroyed component.
		UNCGame.onGameEnd -= ResetBoosterManager;
	}

	private void ResetBoosterManager()
	{
		usedExtraLife = false;
	}

	public void ActivateExtraLife()
	{
		
	}
	
}
