/*
 * Each deposit, killed or not, adds one special power, then resets the crate component, which is
 * cached on first use.
 */
using UnityEngine;

public class INFPoolCZCrate : INFPoolObject
{
	
	private INFCZCrate crate;
	
	public override void Deposit(bool killed)
	{
		base.Deposit(killed);
		SpecialPowerManager.instance.AddSpecialPower(1);
		myReset();
	}
	
	private void myReset()
	{
		if (!crate)
		{
			crate = GetComponent<INFCZCrate>();
		}
		crate.myReset();
	}
}
