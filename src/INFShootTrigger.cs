/*
 * Keeps this object at the centre of the GUI camera's view each frame, and calls the player's
 * Shoot when pressed down.
 */
using UnityEngine;

public class INFShootTrigger : MonoBehaviour {

    [SerializeField]
    private INFPlayer player;
    [SerializeField]
    private Camera nGUICamera;

    [SerializeField]
    private float depth;

    void Update()
    {
        Vector3 localCenter = Vector3.zero;
        localCenter.x = .5f;
        localCenter.y = .5f;
        // Viewport (0.5, 0.5) is the centre of the view; z is the distance in front of the camera.
        localCenter.z += depth;
        transform.position = nGUICamera.ViewportToWorldPoint(localCenter);
    }

    void Awake()
    {
        if (player == null)
        {
            Debug.LogError("Set player of " + name + " in editor!");
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            player.Shoot();
        }
    }
}
