using UnityEngine;

/// <summary>
/// Coin on a climb node. The climb tier asks whether it is forced to show as a statue.
/// </summary>
public class UNCClimbPickUp : UNCPickUpCoin
{
	public bool GetUpgradeForced()
	{
		return forceUpgrade;
	}
}
