/*
 * A chase camera for a car controller. Each LateUpdate while playing, it turns toward the car's
 * ground velocity, yaws and rolls a child camera with the turn rate, sets the field of view from a
 * lagged speed, and smooths the height. Game start and end events from LBPKGame switch isPlaying
 * on and off. Resets either snap the camera behind the car or restore the pose captured in Awake.
 */
using UnityEngine;

public class LBPKCameraController : MonoBehaviour {
	public Camera cam;
	public float cameraSpeed = 8;
	public float speedThreshold = 5;
	public float rotationSpeed = 5;
	public Transform targetTransform;
	public Transform cameraTransform;
	public LBPKCarController targetController;
	public float cameraYAnticipationSpeed = 3;
	public float cameraYAnticipationFactor = 0.16f;
	public float cameraYAnticipationAirFactor = 0.025f;
	public AnimationCurve velocityFOVCurve;
	/// <summary>
	/// currentYVelocity is the state that SmoothDamp carries between frames. currentVelocityLag is
	/// an eased copy of the car's speed that drives both the field of view and the pull-back.
	/// </summary>
	float currentYVelocity;
	float currentVelocityLag;
	float yPosition;
	public float cameraZAnticipationSpeed = 3;
	public float cameraZAnticipationFactor = -0.08f;
	public float cameraZAnticipationAirFactor = 0.025f;
	public float velocityLagFactor = 0.05f;
	public float velocityLagSpeed = 4;
	public float smoothYTime = 0.25f;
	public float yMaxSpeed = 4;
	bool isPlaying;

	Vector3 initialPosition = Vector3.zero;
	Quaternion initialRotation = Quaternion.identity;
	float initialFOV;

	void Awake() {
		transform.rotation = targetTransform.rotation;

		// These three events stay subscribed for the object's whole life. Game start, game end and
		// the special reset are subscribed only between Initialize and Deinitialize.
		LBPKGame.onInitialize += Initialize;
		LBPKGame.onDeinitialize += Deinitialize;
		LBPKGame.onPlayerReset += ResetCamera;

		initialPosition = transform.position;
		initialRotation = transform.rotation;
		initialFOV = cam.fov;
	}

	void OnDestroy() {
		LBPKGame.onInitialize -= Initialize;
		LBPKGame.onDeinitialize -= Deinitialize;
		LBPKGame.onPlayerReset -= ResetCamera;
		// Unhooks the per-game events too, in case the object is destroyed during a game.
		Deinitialize();
	}

	void Initialize() {
		LBPKGame.onGameStart += StartGame;
		LBPKGame.onGameEnd += EndGame;

		LBPKGame.onSpecialPlayerReset += HardReset;
	}

	void Deinitialize() {
		LBPKGame.onGameStart -= StartGame;
		LBPKGame.onGameEnd -= EndGame;

		LBPKGame.onSpecialPlayerReset -= HardReset;
	}

	void LateUpdate() {
		if(!isPlaying) {
			return;
		}

		if(targetController.isGrounded) {
			Vector2 velocity = new Vector2(targetController.controller.velocity.x, targetController.controller.velocity.z);

			// Below speedThreshold the ground branch leaves all rotation unchanged, so the heading
			// is never taken from a near-zero velocity.
			if(velocity.magnitude > speedThreshold) {
				// localEulerAngles reports angles in the range 0 to 360. LerpAngle takes the short
				// way around, so easing from 350 toward 5 passes through 0 instead of sweeping
				// back through 180.
				float localRot = Mathf.LerpAngle(cameraTransform.localEulerAngles.y, targetController.currentTurnRate.y*cameraYAnticipationFactor, cameraYAnticipationSpeed*Time.deltaTime);

				float localRotZ = Mathf.LerpAngle(cameraTransform.localEulerAngles.z, targetController.currentTurnRate.y*cameraZAnticipationFactor, cameraZAnticipationSpeed*Time.deltaTime);

				cameraTransform.localEulerAngles = new Vector3(cameraTransform.localEulerAngles.x, localRot, localRotZ);

				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(velocity.x, 0, velocity.y), Vector3.up), rotationSpeed*Time.deltaTime);
			}
		} else {
			float localRot = Mathf.LerpAngle(cameraTransform.localEulerAngles.y, targetController.airControlVelocity*cameraYAnticipationAirFactor, cameraYAnticipationSpeed*Time.deltaTime);
			
			float localRotZ = Mathf.LerpAngle(cameraTransform.localEulerAngles.z, targetController.airControlVelocity*cameraZAnticipationAirFactor, cameraZAnticipationSpeed*Time.deltaTime);
			
			cameraTransform.localEulerAngles = new Vector3(cameraTransform.localEulerAngles.x, localRot, localRotZ);

			transform.rotation = Quaternion.Lerp(transform.rotation, targetTransform.rotation, rotationSpeed*Time.deltaTime);
		}

		// Speed is eased at velocityLagSpeed per second. For example, going from 20 to 40 at 60
		// fps with speed 4 moves about 1.3 in the first frame.
		currentVelocityLag = Mathf.Lerp(currentVelocityLag, targetController.currentVelocity, Time.deltaTime*velocityLagSpeed);
		cam.fov = velocityFOVCurve.Evaluate(currentVelocityLag);

		// Height is damped and capped at yMaxSpeed, while x and z track the target exactly, so
		// bumps and jumps raise the camera gradually.
		yPosition = Mathf.SmoothDamp(yPosition, targetTransform.position.y, ref currentYVelocity, smoothYTime, yMaxSpeed);

		// Pulls the camera back along the car's forward axis in proportion to the lagged speed; at
		// speed 40 with factor 0.05, that is 2 units.
		Vector3 targetPosition = targetTransform.position - targetTransform.forward*currentVelocityLag*velocityLagFactor;

		transform.position = new Vector3(targetPosition.x, yPosition, targetPosition.z);
	}

	void StartGame() {
		isPlaying = true;

		ResetCamera();
	}

	void EndGame() {
		isPlaying = false;

		HardReset();
	}

	void HardReset() {
		// ResetCamera runs first to resync the lagged speed and height state. The pose is then
		// overwritten with the one captured in Awake.
		ResetCamera();

		transform.position = initialPosition;
		transform.rotation = initialRotation;
		cam.fov = initialFOV;
	}

	void ResetCamera() {
		transform.eulerAngles = new Vector3(0, targetTransform.eulerAngles.y, 0);
		cameraTransform.localEulerAngles = new Vector3(cameraTransform.localEulerAngles.x, 0, 0);
		// Setting the lagged values to the current ones means the first frame after a reset does
		// not ease from stale numbers.
		yPosition = targetTransform.position.y;
		currentVelocityLag = targetController.currentVelocity;
	}
}
