/*
 * Moves one opponent around a looping spline and keeps it near the player by comparing positions
 * as spline parameters in [0,1). Game events switch it on and off, and SetPlayerPosition supplies
 * the player's position and speed. Each frame, Update advances the position and either adjusts
 * speed or teleports. It then places the root transform exactly on the spline and eases the
 * visible body toward the ground or the spline. Die halts Update until Respawn puts the opponent
 * just ahead of the player.
 */
using UnityEngine;
using SplineUtilities;

public class LBPKOpponentController : MonoBehaviour {
	public Spline spline;
	public float offSet;
	public float speedChangeTime = 0.2f;
	public float maxSpeedChange = 10f;
	public float positiveTeleportThreshold = 0.05f;
	public float negativeTeleportThreshold = -0.125f;
	public float teleportDistance = 0.1f;
	public float minSpeed = 12f;
	public float maxSpeed = 33f;
	public AnimationCurve speedCurve;
	public Renderer shadowRenderer;
	public GameObject motorAudio;

	public Transform opponentTransform;
	public LayerMask groundLayers;
	
	public bool isDead {
		get; private set;
	}
    public bool isGrounded {
        get; private set;
    }

	private RaycastHit hit;
	private bool isActive = false;
	/// <summary>
	/// passedTime is the unwrapped distance travelled in parameter units; adding offSet and
	/// wrapping gives the current spline position.
	/// </summary>
	private float passedTime;
	
	private float playerPosition;
	private float playerVelocity;
	private float speed;
	private float speedChange;
	private Vector3 pushOffset = Vector3.zero;
	
	void Awake() {
		LBPKGame.onInitialize += Initialize;
		LBPKGame.onDeinitialize += Deinitialize;
		
		motorAudio.SetActive(false);
	}
	
	void OnDestroy() {
		LBPKGame.onInitialize -= Initialize;
		LBPKGame.onDeinitialize -= Deinitialize;
		// Calling Deinitialize here also removes the game-event handlers that Initialize added.
		Deinitialize();
	}
	
	private void Initialize() {
		LBPKGame.onActivateGame += Activate;
		LBPKGame.onDeactivateGame += Deactivate;
		LBPKGame.onGameStart += StartGame;
		LBPKGame.onGameEnd += EndGame;
	}
	
	private void Deinitialize() {
		LBPKGame.onActivateGame -= Activate;
		LBPKGame.onDeactivateGame -= Deactivate;
		LBPKGame.onGameStart -= StartGame;
		LBPKGame.onGameEnd -= EndGame;
	}
	
	private void Activate() {
		isActive = true;
	}
	
	private void Deactivate() {
		isActive = false;
	}
	
	private void StartGame() {
		motorAudio.SetActive(true);
		passedTime = 0f;
		float wrappedTime = SplineUtils.WrapValue(passedTime + offSet, 0f, 1f, WrapMode.Loop);
		// diff is the player's lead over the opponent, taken the shorter way round the loop. For
		// example, player 0.05 and opponent 0.95 give -0.9, which becomes 0.1.
		float diff = playerPosition - wrappedTime;
		if (diff > 0.5f)
			diff = diff - 1f;
		else if (diff < -0.5f)
			diff = diff + 1f;
		
		isDead = false;
		
		// The curve is read at diff, the player's velocity is added, the curve is read again at
		// that sum, and the result is clamped to minSpeed..maxSpeed.
		speed = Mathf.Clamp(speedCurve.Evaluate(playerVelocity + speedCurve.Evaluate(diff)), minSpeed, maxSpeed);
	}
	
	private void EndGame() {
		motorAudio.SetActive(false);
	}
	
	void Update() {
		if (!isActive || isDead)
			return;
		
		// Dividing by the spline length turns world speed into parameter speed: speed 20 on a
		// spline of length 1000 adds 0.02 per second.
		passedTime += Time.deltaTime * (speed / spline.Length);
		float wrappedTime = SplineUtils.WrapValue(passedTime + offSet, 0f, 1f, WrapMode.Loop);
		float diff = playerPosition - wrappedTime;
		if (diff > 0.5f)
			diff = diff - 1f;
		else if (diff < -0.5f)
			diff = diff + 1f;
		// With the defaults, a player more than 0.05 ahead or more than 0.125 behind makes the
		// opponent jump to 0.1 ahead of the player, with passedTime set so that adding offSet
		// lands there. Otherwise speed eases toward the player's velocity plus the curve value at
		// diff, and speedChange carries SmoothDamp's rate between frames.
		if (diff > positiveTeleportThreshold || diff < negativeTeleportThreshold) {
			wrappedTime = SplineUtils.WrapValue(playerPosition + teleportDistance, 0f, 1f, WrapMode.Loop);
			passedTime = wrappedTime - offSet;
			speed = Mathf.Clamp(speedCurve.Evaluate(playerVelocity + speedCurve.Evaluate(diff)), minSpeed, maxSpeed);
		}
		else
			speed = Mathf.Clamp(Mathf.SmoothDamp(speed, playerVelocity + speedCurve.Evaluate(diff), ref speedChange, 1.25f, maxSpeedChange), minSpeed, maxSpeed);

        float customValue = spline.GetCustomValueOnSpline(wrappedTime);
        transform.position = spline.GetPositionOnSpline(wrappedTime);
        transform.rotation = spline.GetOrientationOnSpline(wrappedTime);

        // A custom value whose floor is 1 skips the raycast, so the body follows the spline even
        // over ground.
        if (Mathf.Floor(customValue) != 1f && Physics.Raycast(transform.position + pushOffset, -Vector3.up, out hit, 10000, groundLayers)) {
            opponentTransform.position = Vector3.Lerp(opponentTransform.position, hit.point, Time.deltaTime * 14f);
            // Only horizontal movement is smoothed: the height is replaced by the hit height, so
            // the body sits on the ground every frame.
            opponentTransform.position = new Vector3(opponentTransform.position.x, hit.point.y, opponentTransform.position.z);
            opponentTransform.rotation = Quaternion.Slerp(opponentTransform.rotation, Quaternion.LookRotation(hit.normal, transform.forward), Time.deltaTime * 8f);
            shadowRenderer.enabled = true;
            isGrounded = true;
        }
        else {
            opponentTransform.position = Vector3.Lerp(opponentTransform.position, transform.position + pushOffset, Time.deltaTime * 14f);
            opponentTransform.rotation = Quaternion.Slerp(opponentTransform.rotation, Quaternion.LookRotation(transform.up, transform.forward), Time.deltaTime * 8f);
            shadowRenderer.enabled = false;
            isGrounded = false;
        }
	}
	
	public void SetPlayerPosition(float position, float targetVelocity) {
		playerPosition = position;
		playerVelocity = targetVelocity;
	}
	
	public void PushForward(float pushValue) {
		// pushValue acts as a world speed applied for the current frame, converted the same way as
		// in Update.
		passedTime += pushValue / spline.Length * Time.deltaTime;
	}
	
	public void Die() {
		isDead = true;
	}
	
	public void Respawn() {
		// This diff uses the spot where the opponent died and only sets the new speed; the
		// position itself jumps teleportDistance ahead of the player.
		float wrappedTime = SplineUtils.WrapValue(passedTime + offSet, 0f, 1f, WrapMode.Loop);
		float diff = playerPosition - wrappedTime;
		if (diff > 0.5f)
			diff = diff - 1f;
		else if (diff < -0.5f)
			diff = diff + 1f;
		wrappedTime = SplineUtils.WrapValue(playerPosition + teleportDistance, 0f, 1f, WrapMode.Loop);
		passedTime = wrappedTime - offSet;
		speed = Mathf.Clamp(speedCurve.Evaluate(playerVelocity + speedCurve.Evaluate(diff)), minSpeed, maxSpeed);
		isDead = false;
	}
	
	public void SetPushOffset(Vector3 offset) {
		pushOffset = offset;
	}
}
