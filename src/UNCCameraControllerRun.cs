/*
 * Adds one serialized target transform to the base camera controller, with no behaviour of its
 * own.
 */
using UnityEngine;

public class UNCCameraControllerRun : UNCCameraControllerBase
{
    [SerializeField] Transform targetTransform;
}
