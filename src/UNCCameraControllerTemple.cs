using UnityEngine;

/// <summary>
/// Extends the run camera controller with two serialized temple-entrance transforms and no logic.
/// </summary>
public class UNCCameraControllerTemple : UNCCameraControllerRun
{
    [SerializeField] Transform templeEntrancePos;
    [SerializeField] Transform templeEntranceLookAt;
}
