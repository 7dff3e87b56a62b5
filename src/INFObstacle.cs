/*
 * A grabbable obstacle that counts the rushers it kills between a Drop and the next PickUp or
 * reset, and reports that count to an achievement.
 */
using UnityEngine;

public class INFObstacle : INFGrabbable
{
    [SerializeField]
    private IncrementalAchievement achievementKillRushersInThrow;

    private int rushersKilledInThrow = 0;
    private bool thrown = false;

    protected override void myStart()
    {
        // Falls back to the shared achievement from the quick reference manager when none is set
        // in the inspector.
        if (achievementKillRushersInThrow == null)
        {
            achievementKillRushersInThrow = INFQuickReferenceManager.instance.
                infObstacleAchievementKillRushersInThrow;
        }
        base.myStart();
    }

    public override void PickUp()
    {
        thrown = false;
        base.PickUp();
    }

    public override void Drop(Vector3 forward, float power)
    {
        thrown = true;
        rushersKilledInThrow = 0;
        base.Drop(forward, power);
    }

    public override void myReset()
    {
        thrown = false;
        rushersKilledInThrow = 0;
        base.myReset();
    }

	public void KilledRusher()
	{
        if (thrown)
        {
            // The counter is reset and then given the running total: the third kill in one throw
            // resets it and passes 3.
            achievementKillRushersInThrow.ResetCounter();
            rushersKilledInThrow++;
            Debug.Log("Rushers killed: " + rushersKilledInThrow);
            achievementKillRushersInThrow.IncrementAchievementCounter(rushersKilledInThrow);
        }
	}
}
