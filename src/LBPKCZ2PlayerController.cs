/*
 * Moves a forward-running player under LBPKCZ2Game. ResetPlayer puts it back at yStartPosition;
 * while active, FixedUpdate advances it along world forward, steers it sideways from smoothed
 * input between walls and turns the camera. Update weights the lean animations from that same
 * smoothed value.
 */
using UnityEngine;

public class LBPKCZ2PlayerController : MonoBehaviour
{
	public float xSpeed = 5f;
	public float zSpeed = 5f;
	public float yStartPosition = 12;

	public float xWall = 10;

	public Transform playerTransform;

	private float filteredInput = 0F;
	public float cameraRotationFactor = 5f;

	public Transform cameraTransform;
	
	public Animation playerAnimation;
	public string idleName = "Idle";
	public string leanLeftName = "LeanL";
	public string leanRightName = "LeanR";
	public float inputFilterStrength = 6;

	private bool isActive = false;

	void Awake()
	{
		LBPKCZ2Game.onInitialize += Initialize;
		LBPKCZ2Game.onDeinitialize += Deinitialize;

		LBPKCZ2Game.onInitialize += ResetPlayer;

		// Each clip on its own layer, so that playing one does not stop the others and both leans
		// blend over idle.
		playerAnimation[idleName].layer = 1;
		playerAnimation[leanLeftName].layer = 2;
		playerAnimation[leanRightName].layer = 3;
	}

	void OnDestroy()
	{
		LBPKCZ2Game.onInitialize -= Initialize;
		LBPKCZ2Game.onDeinitialize -= Deinitialize;

		LBPKCZ2Game.onInitialize -= ResetPlayer;
		Deinitialize();
	}

	void Initialize()
	{
		LBPKCZ2Game.onActivateGame += Activate;
		LBPKCZ2Game.onDeactivateGame += Deactivate;
	}

	void Deinitialize()
	{
		LBPKCZ2Game.onActivateGame -= Activate;
		LBPKCZ2Game.onDeactivateGame -= Deactivate;
	}

	void Activate()
	{
		isActive = true;
	}

	void Deactivate()
	{
		isActive = false;
    }

	void ResetPlayer()
    {
		transform.localPosition = Vector3.zero + Vector3.up * yStartPosition;
		playerTransform.localPosition = Vector3.zero;
		filteredInput = 0;

		playerAnimation.Play(idleName);
		playerAnimation.Play(leanLeftName);
		playerAnimation.Play(leanRightName);
		playerAnimation[leanLeftName].weight = 0;
		playerAnimation[leanRightName].weight = 0;
		
    }


	void Update()
	{
		if (!isActive)
		{
			return;
		}

		// filteredInput comes from the last FixedUpdate, so the leans follow the smoothed input
		// rather than the raw input.
		playerAnimation[leanLeftName].weight = Mathf.Clamp01(-filteredInput);
		playerAnimation[leanRightName].weight = Mathf.Clamp01(filteredInput);
	}

	void FixedUpdate()
	{
		if (!isActive)
		{
			cameraTransform.localEulerAngles = new Vector3(0, 0, 0);
			return;
		}

		transform.Translate(Vector3.forward * zSpeed * Time.deltaTime, Space.World);

		// Eases toward the raw input by deltaTime * inputFilterStrength per step; with a 0.02 s
		// step and strength 6, 12% of the gap closes each step.
		filteredInput = Mathf.Lerp(filteredInput, InputManager.instance.horizontalInputNoDeadzone, Time.deltaTime * inputFilterStrength);
		// Positive input lowers x, and the result is clamped to ±xWall.
		playerTransform.localPosition = new Vector3(Mathf.Clamp(playerTransform.localPosition.x - (filteredInput * xSpeed * Time.deltaTime), -xWall, xWall), 0, 0);
		// LerpAngle handles the 0–360 wrap of localEulerAngles while easing yaw toward
		// filteredInput * cameraRotationFactor, e.g. 5° at full input.
		cameraTransform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(cameraTransform.localEulerAngles.y, (filteredInput * cameraRotationFactor), Time.deltaTime * 2), 0);
	}
}
