/*
 * Temple tier that, on each pick, sets up the chosen module's piston traps with this tier's
 * open-space range, minimum trap distance and activation range.
 */
using UnityEngine;

public class UncTempleModuleTier : UNCGameModuleTier 
{
	[SerializeField] private float minDistanceTraps;
	[SerializeField] private float trapActivationRange;
	[SerializeField] private int minOpenSpacesInTraps;
	[SerializeField] private int maxOpenSpacesInTraps;

	public override UNCGameModuleBase GetModule()
	{
		UNCGameModuleTemple templeModule = base.GetModule().GetComponent<UNCGameModuleTemple>();
		templeModule.SetupPistonTraps(minOpenSpacesInTraps, maxOpenSpacesInTraps, minDistanceTraps, trapActivationRange);
		return templeModule;
	}
}
