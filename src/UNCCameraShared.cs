using UnityEngine;

/// <summary>
/// Holds camera state that controllers share: the look-at point and two eased speeds. Each Get call
/// moves its stored speed part of the way toward the requested target, so repeated per-frame calls
/// ramp the speed rather than jumping to it.
/// </summary>
public class UNCCameraShared : MonoBehaviour
{
    [SerializeField] Transform startLookAt;

    public Vector3 lookAtPos;

    /// <summary>
    /// Both start at zero, so the first frames of movement are slow.
    /// </summary>
    float currentPosSpeed;
    float currentRotSpeed;

    public float GetNewPosSpeed(float targetSpeed, float changeSpeed)
    {
        currentPosSpeed = Mathf.Lerp(currentPosSpeed, targetSpeed, changeSpeed * Time.deltaTime);

        return currentPosSpeed;
    }

    public float GetNewRotSpeed(float targetSpeed, float changeSpeed)
    {
        currentRotSpeed = Mathf.Lerp(currentRotSpeed, targetSpeed, changeSpeed * Time.deltaTime);

        return currentRotSpeed;
    }

    [ContextMenu("SetLookAt")]
    public void SetLookAtToStart()
    {
        lookAtPos = startLookAt.position;
    }
}
