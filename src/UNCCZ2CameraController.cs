/*
 * Keeps the minigame camera over a followed target. Reset turns the intro views on, and the
 * activate methods swap which camera object is active. The per-frame tick copies the target's x
 * and z while remapping its height.
 */
using UnityEngine;

public class UNCCZ2CameraController : MonoBehaviour {

    [SerializeField]
    private GameObject introCamera1Background;
    [SerializeField]
    private GameObject introCamera1Foreground;
    [SerializeField]
    private GameObject introCamera2;
    [SerializeField]
    private GameObject gameCamera;

    [SerializeField]
    private Transform targetTransform;
    [SerializeField]
    private float cameraMoveSpeed;

    [SerializeField] private float startHeight;
    [SerializeField] private float minHeight;
    [SerializeField] private float maxHeight;

    public void ResetCamera() {
        Vector3 startPosition = Vector3.zero;
        startPosition.y = startHeight;
        transform.localPosition = startPosition;
        
        introCamera1Background.SetActive(true);
        introCamera1Foreground.SetActive(true);
        introCamera2.SetActive(false);
        gameCamera.SetActive(false);
        
    }

    public void ActivateIntroCamera2() {
        
        introCamera1Background.SetActive(false);
        introCamera1Foreground.SetActive(false);
        introCamera2.SetActive(true);
        gameCamera.SetActive(false);
    }



    public void ActivateGameCamera() {
        introCamera1Background.SetActive(false);
        introCamera1Foreground.SetActive(false);
        introCamera2.SetActive(false);
        gameCamera.SetActive(true);
    }
    
    public void TickCamera() {
        // Maps target y from [0, maxHeight] linearly onto [minHeight, maxHeight]; e.g. minHeight
        // 20, maxHeight 200 and target y 100 give 20 + 100/200 * 180 = 110. maxHeight must be
        // non-zero.
        float newHeight = minHeight + targetTransform.localPosition.y / maxHeight * (maxHeight - minHeight);
        Vector3 followPosition = targetTransform.localPosition;
        followPosition.y = newHeight;
        transform.localPosition = followPosition;
    }

}
