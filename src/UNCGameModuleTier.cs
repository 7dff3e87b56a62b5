/*
 * Holds one difficulty tier's modules and picks a random one that is not active, probing forward
 * with wraparound for at most one pass.
 */
using UnityEngine;

public class UNCGameModuleTier : MonoBehaviour 
{
	[Range(0.0f, 1.0f)]
	public float CZSpawnChance;
	[SerializeField] private UNCGameModuleBase[] modules;

	[ContextMenu("Find Modules")]
	void FindModules() 
	{
		modules = GetComponentsInChildren<UNCGameModuleBase>();
	}

	public virtual UNCGameModuleBase GetModule()
	{
		int randomIndex = Random.Range(0, modules.Length);
		int loopGuard = modules.Length;
		while(modules[randomIndex].isActive && loopGuard > 0)
		{
			randomIndex++;
			loopGuard--;
			if(randomIndex >= modules.Length)
			{
				randomIndex = 0;
			}
		}

		if(loopGuard <= 0)
		{
			Debug.LogError("No Free Modules in " + name);
		}

		// The module records which tier supplied it.
		modules[randomIndex].currentTier = this;
		return modules[randomIndex];
	}
}
