/*
 * Drives three cameras for a spline-following minigame: an intro camera that is aimed on request,
 * a game camera placed between low and high anchor pairs, and a sky-dome camera that slides
 * between two points as spline progress goes from 0 to 1. SetupIntroCamera and SetupGameCamera
 * switch which camera objects are active, and TickCamera is called each frame with the rig's
 * spline pose and vertical offset ratio. The sky-dome camera takes its roll from the intro camera
 * every LateUpdate during the intro, and from the game camera once when the game camera is set up.
 */
using UnityEngine;

public class UNCCZ1CameraControl : MonoBehaviour
{
	/// <summary>
	/// Set to startMoveTime by SetupGameCamera and counted down in TickCamera; while it is
	/// positive, the game camera is pushed by a shrinking share of startOffset.
	/// </summary>
	private float startMoveTimer;
	/// <summary>
	/// Share of the start offset also applied to the look-at point, so the aim moves less than the
	/// position during the ease-in.
	/// </summary>
	[SerializeField]
	private float lookAtEffect = 0.75f;

	[SerializeField]
	private Vector3 startOffset = new Vector3(0f, -20f, -30f);
	[SerializeField]
	private Transform cameraTransform;
	[SerializeField]
	private Transform introTransform;
	[SerializeField]
	private Transform skyDomeCameraTransform;
	[SerializeField]
	private float startMoveTime = 2f;

	[SerializeField]
	private Transform positionWhenHigh;
	[SerializeField]
	private Transform lookAtWhenHigh;

	[SerializeField]
	private Transform positionWhenLow;
	[SerializeField]
	private Transform lookAtWhenLow;

	[SerializeField]
	private Transform skyDomeCameraStartPos;
	[SerializeField]
	private Transform skyDomeCameraEndPos;

	bool introActive = false;
	public void SetupIntroCamera()
	{
		introActive = true;
		introTransform.gameObject.SetActive(true);
		cameraTransform.gameObject.SetActive(false);
		skyDomeCameraTransform.gameObject.SetActive(true);
	}
	public void SetupGameCamera()
	{
		introActive = false;
		skyDomeCameraTransform.eulerAngles = new Vector3(skyDomeCameraTransform.eulerAngles.x, skyDomeCameraTransform.eulerAngles.y, cameraTransform.eulerAngles.z);
		introTransform.gameObject.SetActive(false);
		cameraTransform.gameObject.SetActive(true);
		skyDomeCameraTransform.gameObject.SetActive(true);
		startMoveTimer = startMoveTime;
	}

	public void TickCameraIntro(Vector3 lookAt)
	{
		introTransform.LookAt(lookAt);
	}

	public void TickCamera(Vector3 splinePos, Quaternion splineRot, Vector3 offset, float offsetRatioY, float splineProgress)
	{
		transform.rotation = splineRot;
		transform.position = splinePos + offset;

		if(startMoveTimer > 0f)
		{
			startMoveTimer -= Time.deltaTime;
			if(startMoveTimer < 0f)
			{
				startMoveTimer = 0f;
			}

			// With startMoveTime 2 and 0.5 s left, the extra offset is startOffset * 0.25, which
			// is (0, -5, -7.5) for the default; it reaches zero on the frame the timer is clamped
			// to 0.
			Vector3 extraOffset = (startOffset * (startMoveTimer / startMoveTime));

			// offsetRatioY 0 puts the camera at the low anchor and 1 at the high anchor, with a
			// linear blend between them; the look-at point is blended the same way.
			cameraTransform.position = positionWhenLow.position + (positionWhenHigh.position - positionWhenLow.position) * offsetRatioY + extraOffset;
			cameraTransform.LookAt(lookAtWhenLow.position + (lookAtWhenHigh.position - lookAtWhenLow.position) * offsetRatioY + extraOffset * lookAtEffect);
		}
		else
		{
			cameraTransform.position = positionWhenLow.position + (positionWhenHigh.position - positionWhenLow.position) * offsetRatioY;
			cameraTransform.LookAt(lookAtWhenLow.position + (lookAtWhenHigh.position - lookAtWhenLow.position) * offsetRatioY);
		}

		// splineProgress 0.5 places the sky-dome camera halfway between its start and end points.
		skyDomeCameraTransform.position = skyDomeCameraStartPos.position + splineProgress * (skyDomeCameraEndPos.position - skyDomeCameraStartPos.position);

	}

	private void LateUpdate()
	{
		// Only the z (roll) angle is copied, so the sky-dome camera keeps its own pitch and yaw
		// while following the intro camera's roll.
		if(introActive){
			skyDomeCameraTransform.eulerAngles = new Vector3(skyDomeCameraTransform.eulerAngles.x, skyDomeCameraTransform.eulerAngles.y, introTransform.eulerAngles.z);
		}
	}

	/// <summary>
	/// Editor context-menu helper that previews the low anchor pose without running the game.
	/// </summary>
	[ContextMenu("Set Camera at whenLowest")]
	public void SetAtLowest()
	{
		cameraTransform.position = positionWhenLow.position;
		cameraTransform.LookAt(lookAtWhenLow.position);
	}
}
