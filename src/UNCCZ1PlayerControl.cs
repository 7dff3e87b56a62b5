/*
 * Places two characters and a collider at the rig's spline position plus offset each frame,
 * blending each character's extra offset between its low and high targets, and rolls the
 * characters upside down while gravity pulls up.
 */
using UnityEngine;

public class UNCCZ1PlayerControl : MonoBehaviour
{
    [SerializeField]
    private Transform playerCollider;
    [SerializeField]
    private Transform planeDownRoot, planeUpRoot;
    [SerializeField]
    private Transform drakeDownTarget, drakeUpTarget, katDownTarget, katUpTarget, drake, kat;
    [SerializeField]
    private float turnSpeed;

    private float turnProgress;
    private bool gravityDown;

    public void TickPlayer(Vector3 splinePos, Quaternion splineRot, Vector3 offset, float maxYOffset)
    {
        PositionCharacter(drake, drakeDownTarget, drakeUpTarget, splinePos, splineRot, offset, maxYOffset);
        PositionCharacter(kat, katDownTarget, katUpTarget, splinePos, splineRot, offset, maxYOffset);
        playerCollider.position = splinePos + offset;
    }

    /// <summary>
    /// turnProgress is shared and advanced here, and TickPlayer calls this twice, so per frame it
    /// moves by 2 * turnSpeed * deltaTime.
    /// </summary>
    private void PositionCharacter(Transform character, Transform downTarget, Transform upTarget, Vector3 splinePos, Quaternion splineRot, Vector3 offset, float maxYOffset)
    {
        character.rotation = splineRot;
        character.LookAt(splinePos + offset);

        // A ratio of 0 uses the down target measured from the lower plane root, and 1 uses the up
        // target measured from the upper plane root.
        var posRatio = offset.y / maxYOffset;
        var down = downTarget.position - planeDownRoot.position;
        var up = upTarget.position - planeUpRoot.position;
        var totalOffset = down + (up - down) * posRatio;
        character.position = splinePos + offset + totalOffset;

        if(gravityDown)
        {
            turnProgress -= turnSpeed * Time.deltaTime;
        }
        else
        {
            turnProgress += turnSpeed * Time.deltaTime;
        }

        turnProgress = Mathf.Clamp01(turnProgress);
        // Progress 0 gives world up, 1 gives world down, and 0.5 gives left, because up and down
        // cancel while the sine peaks; the roll therefore passes through sideways instead of
        // snapping.
        character.rotation = Quaternion.LookRotation(Vector3.forward, (Vector3.down * turnProgress + Vector3.up * (1f - turnProgress) + Vector3.left * Mathf.Sin(Mathf.PI * turnProgress)).normalized);
    }

    public void SetGravityUp()
    {
        gravityDown = false;
    }

    public void SetGravityDown()
    {
        gravityDown = true;
    }
}
