/*
 * Moves a camera along splines that follow the player's spline position. Both its position and its
 * look-at point are eased, and the look-at point is pulled toward highlighted, undragged threats
 * near the player. FindThreats, run from the editor context menu, fills threats from the threat
 * pools. ResetCamera restores the starting splines, and the Set methods swap splines while play
 * continues.
 */
using UnityEngine;
using System.Collections.Generic;

public class INFGameMoveManager : MonoBehaviour {
    [SerializeField] private Transform controlCamera;
    [SerializeField] private Transform player;
    [SerializeField] private float positionSpeed;
    [SerializeField] private float lookAtSpeed;
    [SerializeField] private Spline cameraPosSpline;
    [SerializeField] private Spline startingCameraPosSpline;

    [SerializeField] private Spline cameraLookAtSpline;
    [SerializeField] private Spline startingCameraLookAtSpline;
	
	[SerializeField] private Transform[] threatPools;
	[SerializeField] private INFGrabNGUI[] threats;
	
	Vector3 cameraPos, cameraLookAtPos;

	[ContextMenu("Find Threats")]
	void FindThreats() {
		List<INFGrabNGUI> newList = new List<INFGrabNGUI>();
		
		foreach(Transform t in threatPools) {
			// The true argument includes inactive children, so pooled threats that are currently
			// disabled are collected too.
			newList.AddRange(t.GetComponentsInChildren<INFGrabNGUI>(true));
		}
		
		threats = newList.ToArray();
	}

    /// <summary>
    /// Averages the positions of threats that are highlighted, not being dragged, and within 60
    /// units of the player. Threats at (0,0,10) and (0,0,20) give (0,0,15). With none, it returns
    /// Vector3.zero, which UpdateCamera reads as no threats.
    /// </summary>
    Vector3 AverageThreatPos() {
        Vector3 ret = Vector3.zero;
        int amount = 0;
        foreach(INFGrabNGUI threat in threats) {
            if(threat.IsHighlighted()) {
				if(!threat.IsDragged()) {
					float dist = Vector3.Distance(threat.grabbable.transform.position,player.position);
					float batsignalDist = 60f;
					
					if(dist <= batsignalDist) {
						ret += threat.grabbable.transform.position;
						amount++;
					}
				}
            }
        }
        if (amount > 0) {
            ret /= amount;
        }
        return ret;
    }

    public void UpdateCamera(float playerSplinePos) {


        cameraPos = cameraPosSpline.GetPositionOnSpline(playerSplinePos);
        
        // Lerping by deltaTime times speed eases toward the target by a frame-rate-dependent
        // share. With positionSpeed 5 at 60 fps, that is about 8% of the remaining distance per
        // frame.
        controlCamera.position = Vector3.Lerp(controlCamera.position, cameraPos, Time.deltaTime * positionSpeed);

        Vector3 cameraTargetLookAtPos = cameraLookAtSpline.GetPositionOnSpline(playerSplinePos);
        Vector3 averageThreatPos = AverageThreatPos();

        // A threat average lying exactly at the world origin is treated the same as no threats.
        if(averageThreatPos != Vector3.zero) {
            cameraTargetLookAtPos = Vector3.Lerp(cameraTargetLookAtPos, averageThreatPos, Time.deltaTime * lookAtSpeed);
        }


		// cameraLookAtPos persists between frames, so the look point is eased a second time here
		// on top of the threat bias.
		cameraLookAtPos = Vector3.Lerp(cameraLookAtPos, cameraTargetLookAtPos, Time.deltaTime * (lookAtSpeed));
		
        controlCamera.transform.LookAt(cameraLookAtPos);
    }

    public void ResetCamera() {
        cameraPosSpline = startingCameraPosSpline;
        cameraLookAtSpline = startingCameraLookAtSpline;
        // The look point restarts at (0,0,10) and eases from there toward the splines.
        cameraLookAtPos = Vector3.forward * 10f;
    }

    public void SetCameraPosSpline(Spline spline) {
        cameraPosSpline = spline;
    }

    public void SetCameraLookAtSpline(Spline spline) {
        cameraLookAtSpline = spline;
    }
}
