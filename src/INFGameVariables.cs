using UnityEngine;

/// <summary>
/// Scene-wide references to the player, the point enemies aim at and the world camera.
/// </summary>
public class INFGameVariables : MonoBehaviour {

    public static INFGameVariables instance;

    public Transform playerTransform;
    public Transform playerTarget;
    public Camera worldCamera;
    public INFPlayer player;

    void Awake() {
        instance = this;
    }
}
