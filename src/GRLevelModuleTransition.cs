/*
 * A level module that places like the base module and also sums spawnCount over the
 * crystal-spawning splines of the chosen variety. It stores that total as the achievement
 * tracker's pickup count.
 */
using UnityEngine;

public class GRLevelModuleTransition : GRLevelModule 
{
    [SerializeField]
    private GRPickupChallengeAchievement achivementTracker;

	public override Transform PlaceModule (Transform targetTransform)
	{
        isActive = true;
        ownTransform.position = targetTransform.position;
        ownTransform.rotation = targetTransform.rotation;

        if (objectSplineLists.Length > 0)
        {
            int variety = Random.Range(0, objectSplineLists.Length);
            // Counted from the spawned variety only; with no varieties the tracker's count is left
            // unchanged.
            int crystalCount = 0;
            foreach (GRObjectSpline objectSpline in objectSplineLists[variety])
            {
                objectSpline.Spawn();
                if (objectSpline.spawningCrystals)
                {
                    crystalCount += objectSpline.spawnCount;
                }
            }
            achivementTracker.pickupCount = crystalCount;
        }

        foreach (GROnTriggerPlayAnimation anim in animationTriggers)
        {
            anim.ResetAnimation();
        }

        return nextModulePosition;
	}
}
