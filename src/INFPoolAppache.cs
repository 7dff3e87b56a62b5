/*
 * On deposit, runs the base deposit, then resets the Apache enemy and its waypoint movement,
 * caching both components on first use.
 */
using UnityEngine;

public class INFPoolAppache : INFPoolObject
{
	
	private INFEnemyAppache mAppache;
    private INFWaypointControlled movement;
	
	public override void Deposit(bool killed)
	{
		base.Deposit(killed);
		myReset();
	}
	
	private void myReset()
	{
		if (!mAppache)
		{
			mAppache = GetComponent<INFEnemyAppache>();
		}
		mAppache.myReset();

        if (!movement)
        {
            movement = GetComponent<INFWaypointControlled>();
        }
        movement.MyReset();
	}
}
