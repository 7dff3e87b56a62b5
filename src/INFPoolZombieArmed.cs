/*
 * Resets the linked armed zombie before handing this object back to the pool.
 */
using UnityEngine;

public class INFPoolZombieArmed : INFPoolObject 
{
	[SerializeField]
	private INFZombieArmed zombie;

	public override void Deposit(bool killed) 
	{
		MyReset();
		base.Deposit(killed);
	}
	
	private void MyReset()
	{
		zombie.MyReset();
	}
}
