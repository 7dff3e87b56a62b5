/*
 * Moves the climb camera each frame toward an enter or an exit anchor, easing both where it stands
 * and where it looks. The position methods step the camera a fraction of the remaining distance
 * toward the anchor, using a speed that `shared` ramps over frames, and shift `shared.lookAtPos`
 * by the same step. The look-at methods then ease that point toward their own anchor and turn the
 * camera to face it. Enter and exit draw on the same ramped speeds in `shared`, so a switch
 * between them starts from whatever speed was reached.
 */
using UnityEngine;

public class UNCCameraControllerClimb : UNCCameraControllerBase
{
    [SerializeField] float positionSpeedEnter = 1f;
    [SerializeField] Transform targetTransform;
    [SerializeField] Transform positionInEnter;
    [SerializeField] float changePosSpeedSpeedEnter;
    [SerializeField] float lookAtSpeedEnter = 1f;
    [SerializeField] Transform lookAtInEnter;
    [SerializeField] float changeRotSpeedSpeedEnter;



    [SerializeField] float positionSpeedExit = 1f;
    [SerializeField] Transform positionInExit;
    [SerializeField] float changePosSpeedSpeedExit;
    [SerializeField] float lookAtSpeedExit = 1f;
    [SerializeField] Transform lookAtInExit;
    [SerializeField] float changeRotSpeedSpeedExit;


    public void UpdateCameraPosEnter()
    {
        // The fraction is deltaTime times the ramped speed, e.g. 0.02 × 5 = 0.1, so the camera
        // covers 10% of the gap this frame; Vector3.Lerp clamps a fraction above 1, which lands it
        // on the anchor.
        Vector3 newPos = Vector3.Lerp(controlCamera.transform.position, positionInEnter.position, Time.deltaTime * shared.GetNewPosSpeed(positionSpeedEnter, changePosSpeedSpeedEnter));
        Vector3 posDif = newPos - controlCamera.transform.position;
        // Moving the look-at point by the same offset keeps the view direction unchanged by the
        // move, so only the look-at methods turn the camera.
        shared.lookAtPos += posDif;
        controlCamera.transform.position = newPos;
    }

    public void UpdateCameraLookAtEnter()
    {
        // Easing a point rather than a rotation gives a smooth turn, and the next position update
        // carries this point along again.
        shared.lookAtPos = Vector3.Lerp(shared.lookAtPos, lookAtInEnter.position, Time.deltaTime * shared.GetNewRotSpeed(lookAtSpeedEnter, changeRotSpeedSpeedEnter));
        controlCamera.transform.LookAt(shared.lookAtPos);
    }

    public void UpdateCameraPosExit()
    {
        Vector3 newPos = Vector3.Lerp(controlCamera.transform.position, positionInExit.position, Time.deltaTime * shared.GetNewPosSpeed(positionSpeedExit, changePosSpeedSpeedExit));
        Vector3 posDif = newPos - controlCamera.transform.position;
        shared.lookAtPos += posDif;
        controlCamera.transform.position = newPos;
    }

    public void UpdateCameraLookAtExit()
    {
        shared.lookAtPos = Vector3.Lerp(shared.lookAtPos, lookAtInExit.position, Time.deltaTime * shared.GetNewRotSpeed(lookAtSpeedExit, changeRotSpeedSpeedExit));
        controlCamera.transform.LookAt(shared.lookAtPos);
    }
}
