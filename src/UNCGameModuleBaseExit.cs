/*
 * Exit module that hands play to another category, drawing successors without repeats until its
 * pool is used up.
 */
using UnityEngine;
using System.Collections.Generic;

public class UNCGameModuleBaseExit : UNCGameModuleBase 
{
	[SerializeField] private UNCGameModuleBase[] possibleSuccessors;
	private List<UNCGameModuleBase> successorPool = new List<UNCGameModuleBase>();

	public override UNCGameModuleBase GetSuccessor()
	{
		// Get new pool if old pool is empty
		if(successorPool.Count == 0)
		{
			successorPool.AddRange(possibleSuccessors);
		}
		
		int randomIndex = Random.Range(0, successorPool.Count);
		int loopGuard = successorPool.Count;
		// Probes forward from a random index, wrapping to 0, for a successor that is not active;
		// loopGuard limits the search to one pass.
		while(successorPool[randomIndex].isActive && loopGuard > 0)
		{
			randomIndex++;
			loopGuard--;
			if(randomIndex >= successorPool.Count)
			{
				randomIndex = 0;
			}
		}

		if(loopGuard <= 0)
		{
			Debug.LogError("No Free Modules in " + name);
		}

		// Closing raises this category's tier counter, and opening resets the next category's pick
		// count.
		category.CloseCategory();	// Close door
		successorPool[randomIndex].category.OpenCategory();	//Open next door

		UNCGameModuleBase tempModule = successorPool[randomIndex];
		successorPool.RemoveAt(randomIndex);

		return tempModule;
	}
}
