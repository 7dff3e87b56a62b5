/*
 * After the base deposit, resets the explosion component, which is looked up once and cached.
 */
using UnityEngine;

public class INFPoolExplosion : INFPoolObject 
{
	
	private INFExplosion explosion;
	
	public override void Deposit(bool killed)
	{
		base.Deposit(killed);
		myReset();
	}
	
	private void myReset()
	{
		if (!explosion)
		{
			explosion = GetComponent<INFExplosion>();
		}
		explosion.myReset();
	}
}
