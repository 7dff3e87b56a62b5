using UnityEngine;

/// <summary>
/// An editor context-menu action resets the shared look-at point, then moves this object to a
/// preset spot facing a preset target, logging its position before and after.
/// </summary>
public class UNCCameraSetup : MonoBehaviour
{
    [SerializeField] Transform pos;
    [SerializeField] Transform lookAt;
    [SerializeField] UNCCameraShared shared;

    [ContextMenu("Setup")]
    void Setup()
    {
        Debug.Log(transform.position);

        Debug.Log("Camera Setup");
        shared.SetLookAtToStart();
        transform.position = pos.position;
        transform.LookAt(lookAt);

        Debug.Log(transform.position);
    }
}
