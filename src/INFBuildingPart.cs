/*
 * A building piece; end marks where the next piece is placed.
 */
using UnityEngine;

public class INFBuildingPart : MonoBehaviour {
    public Transform end;

    [SerializeField]
    private bool taken;
}
