using UnityEngine;

/// <summary>
/// Slides a block and its shadow along local x toward targets that StartClosing picks. Each
/// UpdatePiston call advances them one step and returns true while either is still moving, so a
/// caller can loop until it returns false. ResetPiston snaps both back to their inside positions
/// and stops them.
/// </summary>
public class UNCTemplePiston : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] Transform moveBlock;
    [SerializeField] float inPosX;
    [SerializeField] float halfPosX;
    [SerializeField] float outPosX;

    [SerializeField] Transform moveShadow;
    [SerializeField] float inPosXShadow;
    [SerializeField] float outPosXShadow;

    [SerializeField] Animation myAnimation;
    [SerializeField] string halfAnimName;
    [SerializeField] string outsideAnimName;
    [SerializeField] string defaultAnimName;

    float targetPosX;
    float targetPosXShadow;
    bool movingBlock;
    bool movingShadow;
    pistonState currentState;

    public bool UpdatePiston()
    {
        if (movingShadow)
        {
            // Each part steps speed × deltaTime in the negative x direction.
            float distToMove = targetPosXShadow - moveShadow.localPosition.x;
            float xMove = -speed * Time.deltaTime;
            // When the step would reach or pass the target, the step becomes the exact remaining
            // distance and the part stops on target. With speed 4 and deltaTime 0.02 the step is
            // -0.08; with -0.05 left, the part moves -0.05 and stops.
            if (Mathf.Abs(xMove) >= Mathf.Abs(distToMove))
            {
                movingShadow = false;
                xMove = distToMove;
            }

            Vector3 pos = moveShadow.localPosition;
            pos.x += xMove;
            moveShadow.localPosition = pos;
        }

        if (movingBlock)
        {
            float distToMove = targetPosX - moveBlock.localPosition.x;
            float xMove = -speed * Time.deltaTime;
            if (Mathf.Abs(xMove) >= Mathf.Abs(distToMove))
            {
                movingBlock = false;
                xMove = distToMove;
            }

            Vector3 pos = moveBlock.localPosition;
            pos.x += xMove;
            moveBlock.localPosition = pos;
        }

        // Either part can finish first, so motion ends only when both have stopped.
        return movingBlock || movingShadow;
    }

    public void ResetPiston()
    {
        Vector3 pos = moveShadow.localPosition;
        pos.x = inPosXShadow;
        moveShadow.localPosition = pos;
        movingShadow = false;

        pos = moveBlock.localPosition;
        pos.x = inPosX;
        moveBlock.localPosition = pos;
        movingBlock = false;
    }

    /// <summary>
    /// Both parts are set moving before their targets are chosen, so StartClosing must come before
    /// the UpdatePiston calls.
    /// </summary>
    public void StartClosing(pistonState state)
    {
        movingShadow = true;
        movingBlock = true;

        switch (state)
        {
            case pistonState.inside:
                targetPosX = inPosX;
                targetPosXShadow = inPosXShadow;
                break;
            case pistonState.half:
                // The half state pairs the block's half position with the shadow's out position.
                targetPosX = halfPosX;
                targetPosXShadow = outPosXShadow;
                break;
            case pistonState.outside:
                targetPosX = outPosX;
                targetPosXShadow = outPosXShadow;
                break;
            default:
                break;
        }
    }

    public enum pistonState { inside, half, outside }
}
