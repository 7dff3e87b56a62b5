/*
 * Entry module whose placement is exactly the base placement.
 */
using UnityEngine;

public class UNCGameModuleBaseEnter : UNCGameModuleBase 
{
	public override UNCGameModuleBase PlaceModule(UNCModuleSpawnInfo spawnPosition)
	{		
		return base.PlaceModule(spawnPosition);
	}
}
