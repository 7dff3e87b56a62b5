/*
 * Groups tiers of modules and decides how many of them play before the exit module. The tier
 * counter resets at game start and rises each time the category closes.
 */
using UnityEngine;

public class UNCGameModuleCategory : MonoBehaviour 
{
	[SerializeField] private int minModules;
	[SerializeField] private int maxModules;
	[SerializeField] protected UNCGameModuleTier[] tiers;
	[SerializeField] private UNCGameModuleBase exitModule;

	private int mPickedModules = 0;
	protected int currentTier = 0;

	void Awake()
	{
		UNCGame.onInitialize += Initialize;
		UNCGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy()
	{
		UNCGame.onInitialize -= Initialize;
		UNCGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}

	void Initialize()
	{
		UNCGame.onGameStart += GameStart;
	}

	void Deinitialize()
	{
		UNCGame.onGameStart -= GameStart;
	}

	void GameStart()
	{
		mPickedModules = 0;
		currentTier = 0;
	}

	public void OpenCategory()
	{
		mPickedModules = 0;
		
		UNCGameModuleTier currentTierModule = tiers[Mathf.Clamp(currentTier, 0, tiers.Length - 1)];
	}

	public void CloseCategory()
	{
		currentTier++;
	}

	public UNCGameModuleBase GetModule()
	{
		mPickedModules++;
		bool giveModule = true;
		// The first minModules picks always give a module; after that, the exit is given on a coin
		// flip or once past maxModules. With 2 and 4, picks 1–2 give modules, picks 3–4 are
		// random, and pick 5 gives the exit.
		if(mPickedModules > minModules)
		{
			if(Random.value > 0.5f || mPickedModules > maxModules)
			{
				giveModule = false;
			}
		}

		if(giveModule)
		{
			// Clamping reuses the last tier once the counter passes the tier count.
			return tiers[Mathf.Clamp(currentTier, 0, tiers.Length - 1)].GetModule();
		}
		else
		{
			return exitModule;
		}
	}

	[ContextMenu("Find Tiers")]
	void FindTiers() 
	{
		tiers = GetComponentsInChildren<UNCGameModuleTier>();
	}

	public int GetCurrentTier()
	{
		return currentTier;
	}
}
