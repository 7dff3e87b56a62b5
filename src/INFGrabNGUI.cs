using UnityEngine;

/// <summary>
/// The on-screen target of a grabbable, kept over it on the GUI. Pressing it while highlighted picks
/// the grabbable up; dragging moves springTarget away from springRest and the grabbable is pulled to
/// springTarget; releasing throws it into the screen, bent by the drag.
/// </summary>
public class INFGrabNGUI : MonoBehaviour {

    public INFGrabbable grabbable;
    public Transform springTarget;
    public Transform springRest;
    public Camera nGUICamera;
    public Camera worldCamera;

    [SerializeField]
    private float grabRange = 60f;
    [SerializeField]
    private float pullSpeed = 40f;
    [SerializeField]
    private float throwPower = 40f;
    /// <summary>
    /// World units springTarget moves per pixel dragged.
    /// </summary>
    [SerializeField]
    private float dragScale = 0.01f;
    [SerializeField]
    private float depth = 1f;

    private bool mDragged;
    private Vector2 mDrag;

    /// <summary>
    /// Highlighted while the grabbable is in use, in front of the world camera within grabRange and
    /// on screen.
    /// </summary>
    public bool IsHighlighted() {
        if (!grabbable || !grabbable.gameObject.activeInHierarchy) {
            return false;
        }
        Vector3 view = worldCamera.WorldToViewportPoint(grabbable.transform.position);
        return view.z > 0f && view.z <= grabRange && view.x >= 0f && view.x <= 1f && view.y >= 0f && view.y <= 1f;
    }

    public bool IsDragged() {
        return mDragged;
    }

    void Update() {
        if (!grabbable) {
            return;
        }
        Vector3 view = worldCamera.WorldToViewportPoint(grabbable.transform.position);
        transform.position = nGUICamera.ViewportToWorldPoint(new Vector3(view.x, view.y, depth));

        if (mDragged) {
            springTarget.position = springRest.position + worldCamera.transform.rotation * (Vector3)(mDrag * dragScale);
            grabbable.PullTo(springTarget.position, pullSpeed * Time.deltaTime);
        }
    }

    void OnPress(bool isDown) {
        if (isDown) {
            if (!IsHighlighted()) {
                return;
            }
            mDragged = true;
            mDrag = Vector2.zero;
            grabbable.PickUp();
        } else if (mDragged) {
            mDragged = false;
            Vector3 forward = worldCamera.transform.forward + worldCamera.transform.rotation * (Vector3)(mDrag * dragScale);
            mDrag = Vector2.zero;
            springTarget.position = springRest.position;
            grabbable.Drop(forward, throwPower);
        }
    }

    void OnDrag(Vector2 delta) {
        if (mDragged) {
            mDrag += delta;
        }
    }
}
