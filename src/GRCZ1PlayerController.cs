/*
 * Moves the player forward at a fixed z speed while button 1 pushes it up and gravity pulls it
 * down, inside the band between lowerBorder and upperBorder. It listens to activation and input
 * only between Initialize and Deinitialize, and it moves only while activated. When the game is
 * not playing, vertical speed eases to zero.
 */
using UnityEngine;

public class GRCZ1PlayerController : MonoBehaviour {
	public GRCZ1Game grcz1Game;

	public float zVelocity = 10;
	public float yVelocity = 10;
	float currentYVelocity;

	public float riseSpeed = 8;

	public float yGravity = 5;
	public float maxFallSpeed = 5;

	public float lookSpeed = 12;

	public float upperBorder = 5;
	public float lowerBorder = -5;

	bool isActive;
	bool buttonDown;

	void Awake () {
		GRCZ1Game.onInitialize += Initialize;
		GRCZ1Game.onDeinitialize += Deinitialize;
	}

	/// <summary>
	/// Unsubscribes everything in case the object is destroyed while initialized; removing a
	/// handler that is not subscribed does nothing.
	/// </summary>
	void OnDestroy () {
		GRCZ1Game.onInitialize -= Initialize;
		GRCZ1Game.onDeinitialize -= Deinitialize;

		GRCZ1Game.onActivateGame -= Activate;
		GRCZ1Game.onDeactivateGame -= Deactivate;

		InputManager.onButton1Down -= ButtonDown;
		InputManager.onButton1Up -= ButtonUp;
	}

	void Initialize () {
		GRCZ1Game.onActivateGame += Activate;
		GRCZ1Game.onDeactivateGame += Deactivate;

		InputManager.onButton1Down += ButtonDown;
		InputManager.onButton1Up += ButtonUp;
	}

	void Deinitialize () {
		GRCZ1Game.onActivateGame -= Activate;
		GRCZ1Game.onDeactivateGame -= Deactivate;

		InputManager.onButton1Down -= ButtonDown;
		InputManager.onButton1Up -= ButtonUp;

		transform.rotation = Quaternion.identity;
		transform.localPosition = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
	}

	void Activate () {
		isActive = true;
		buttonDown = false;

		transform.rotation = Quaternion.identity;
		transform.localPosition = Vector3.zero;
		currentYVelocity = 0;
	}

	void Deactivate () {
		isActive = false;
	}

	void ButtonDown () {
		buttonDown = true;
	}

	void ButtonUp () {
		buttonDown = false;
	}

	void FixedUpdate () {
		if(!isActive) { return; }

		if(grcz1Game.isPlaying) {
			if(buttonDown) {
				// Inside FixedUpdate, Time.deltaTime is the fixed step. With riseSpeed 8 and a
				// 0.02 step, each step moves 16% of the way to yVelocity, so 0 becomes 1.6 on the
				// first step.
				currentYVelocity = Mathf.Lerp(currentYVelocity, yVelocity, riseSpeed * Time.deltaTime);
			} else {
				// Each step removes yGravity times the step, 0.1 with the defaults, down to
				// -maxFallSpeed.
				currentYVelocity -= yGravity * Time.deltaTime;
			}

			if(currentYVelocity < -maxFallSpeed) {
				currentYVelocity = -maxFallSpeed;
			}
		} else {
			currentYVelocity = Mathf.Lerp(currentYVelocity, 0, riseSpeed * Time.deltaTime);
		}

		// Only motion toward a border is stopped, so the player can still move back inside.
		if(transform.localPosition.y < lowerBorder && currentYVelocity < 0) {
			currentYVelocity = 0;
			transform.localPosition = new Vector3(transform.localPosition.x, lowerBorder, transform.localPosition.z);
		}

		if(transform.localPosition.y > upperBorder && currentYVelocity > 0) {
			currentYVelocity = 0;
			transform.localPosition = new Vector3(transform.localPosition.x, upperBorder, transform.localPosition.z);
		}

		Vector3 finalVelocity = new Vector3(0, currentYVelocity, zVelocity);

		// Turns smoothly toward the travel direction; with no vertical speed it faces straight
		// along +z.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(finalVelocity.normalized, Vector3.up), Time.deltaTime * lookSpeed);

		rigidbody.velocity = finalVelocity;
	}
}
