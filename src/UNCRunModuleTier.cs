/*
 * Run-module tier that, after the base pick, attaches an obstacle set matching the module's
 * obstacle type, normal or turn, chosen at random among the sets that are not active.
 */
using UnityEngine;

public class UNCRunModuleTier : UNCGameModuleTier
{
	[SerializeField] private UNCRunObstacleSet[] obstacleSetsNormal;
	[SerializeField] private UNCRunObstacleSet[] obstacleSetsTurn;

	public override UNCGameModuleBase GetModule()
	{
		UNCGameModuleRun module = base.GetModule().GetComponent<UNCGameModuleRun>();
		UNCRunObstacleSet[] obstacleSets = null;

		switch(module.obstacleSetType)
		{
			case UNCGameModuleRun.obstacleSetsTypes.normal:
				obstacleSets = obstacleSetsNormal;
				break;
			case UNCGameModuleRun.obstacleSetsTypes.turn:
				obstacleSets = obstacleSetsTurn;
				break;
		}

		// A null here means the module's type matched neither case.
		if(obstacleSets == null)
		{
			Debug.LogError(name + " obstacleSets is null");

		}

		int randomIndex = Random.Range(0, obstacleSets.Length);
		int loopGuard = obstacleSets.Length;
		// An empty array leaves the module's previous obstacle set in place.
		if(obstacleSets.Length > 0)
		{
			while(obstacleSets[randomIndex].isActive && loopGuard > 0)
			{
				randomIndex++;
				loopGuard--;
				if(randomIndex >= obstacleSets.Length)
				{
					randomIndex = 0;
				}
			}

			if(loopGuard <= 0)
			{
				Debug.LogError("No Free Obstacle Set in " + name);
			}

			module.obstacleset = obstacleSets[randomIndex];
		}
		return module;
	}
}
