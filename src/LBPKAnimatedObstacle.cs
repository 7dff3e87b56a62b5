/*
 * An animated obstacle that needs an Animator and ignores both pickup calls.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class LBPKAnimatedObstacle : LBPKDynamicObjectBase
{
    public override void PickedUp()
    {
    }

    public override void PickedUp(Collider other)
    {
    }
}
