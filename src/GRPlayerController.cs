/*
 * Moves a player body forward along +Z, lets the player switch gravity among four wall directions,
 * and offers a rushing mode in which gravity is dropped and the body is steered toward an
 * input-driven XY target. Game-lifecycle events reset or freeze it, and swipes or arrow keys both
 * route into ChangeGravity. ChangeGravity applies a cooldown, buffers early requests, and kicks or
 * jumps the body when it switches while grounded. FixedUpdate applies forces, detects landing by
 * raycasting along gravity, and re-arms switching. Update ramps speed and rotates the body so its
 * up axis faces away from gravity. Listeners learn of jumps, kicks, landings and rushing through
 * the static events.
 */
using UnityEngine;
using System.Collections;

public class GRPlayerController : MonoBehaviour {
	public enum GravityDirection {
		Up, Down, Left, Right
	}

	public delegate void StateHandler();
	/// <summary>
	/// Static, so one subscription hears every player instance; each invocation below is
	/// null-checked because nobody may be listening.
	/// </summary>
	public static event StateHandler onJump, onKick, onLand, onLandHard, onFreeFallEnter, onFreeFallExit;

	[SerializeField] private ParticleSystem electricSystem;
	[SerializeField] private Animation deathAnimation;
	[SerializeField] private string deathName, resetName;
	public LayerMask groundedLayerMask;
	public float groundedRayCastLength;
	public float initialForwardSpeed = 8f;
	public float forwardSpeedIncreasePerSecond = 0.1f;
	public float rushingForwardSpeed = 16f;
	public float rushHorizontalPlayingFieldFactor = 4f;
	public float rushVerticalPlayingFieldFactor = 3f;
	public float rotationSpeed = 4f, rushingRotationSpeed = 3f;
	public float gravity = 10f;
	public float kickVelocity = 30f;
	public float leftRightSideKickVelocity = 34f;
	public float upDownSideKickVelocity = 34f;
	public float changeWallInputThreshold = -2.5f;
	public float groundMoveSpeed = 64f;
	public float maxGroundMoveSpeed = 256f;
	public float airMoveSpeed = 32f;
	public float maxAirMoveSpeed = 32f;
	public float airDistanceThreshold = 0.25f;
	public float changeGravityCooldown = 0.15f;
	public float changeGravityBufferTime = 0.15f;
	public float kickTrailTime = 0.15f;
	public float normalYOffset = -0.75f;
	public float rushingYOffset = -1.5f;
	public int rushParticleEmission = 30;
	public TrailRenderer kickTrailRenderer;
	public Transform accelerometerIndicator;
	public Transform katTransform;
	public ParticleSystem rushParticleSystem;

	private bool lastMinuteSaveActive = false; // Set when gravity is changed in mid-air; the next landing counts toward the last minute save achievement.
	private bool isActive = false;

	///// Properties /////

	public GravityDirection currentDirection {
		get;
		private set;
	}

	public float currentForwardSpeed {
		get;
		private set;
	}

	public bool isRushing {
		get;
		private set;
	}

	public bool isGrounded {
		get;
		private set;
	}

	///// Private Properties /////

	private Vector3 currentGravity = Vector3.zero;
	/// <summary>
	/// Captured in Awake and restored on game start, game end and player death.
	/// </summary>
	private Vector3 startPosition = Vector3.zero;
	/// <summary>
	/// Cleared by every gravity change and set again only in FixedUpdate, once the grounding
	/// raycast hits and the cooldown has run out; while it is false, requests are buffered rather
	/// than applied.
	/// </summary>
	private bool canChangeGravity;
	private float changeGravityCooldownTimer;

	///// Rushing Private Properties /////

	private float currentRegularForwardSpeed;
	private Vector2 rushTargetPosition = Vector3.zero;
	/// <summary>
	/// Last target distance computed by MoveCharacter; Update reads it to decide whether to turn
	/// toward the velocity.
	/// </summary>
	private float movePositionDistance = 0f;
	/// <summary>
	/// Fractional particle count carried between frames.
	/// </summary>
	private float rushParticlesToEmit = 0f;
	private bool isKicking = false;
	public bool killedByLaser = false;
	private bool dead = false;

	///// Base Monobehaviour Methods /////

	void Awake() {
		startPosition = transform.position;

		// Only these two hooks follow the component's lifetime; the other subscriptions are added
		// and removed by Initialize and Deinitialize.
		GRGame.onInitialize += Initialize;
		GRGame.onDeinitialize += Deinitialize;
	}

	void OnDestroy() {
		GRGame.onInitialize -= Initialize;
		GRGame.onDeinitialize -= Deinitialize;
		// Unhooks the game-event handlers too, so static events keep no handler on a destroyed
		// object; removing a handler that was never added does nothing.
		Deinitialize();
	}

	void Initialize() {
		GRGame.onActivateGame += Activate;
		GRGame.onDeactivateGame += Deactivate;
		
		GRGame.onGameStart += StartGame;
		GRGame.onGameEnd += EndGame;

		TouchInputHandler.onApproxSwipe += HandleSwipe;

		GRGame.onPlayerDie += OnPlayerDie;

	}

	void Deinitialize() {
		GRGame.onActivateGame -= Activate;
		GRGame.onDeactivateGame -= Deactivate;
		
		GRGame.onGameStart -= StartGame;
		GRGame.onGameEnd -= EndGame;

		TouchInputHandler.onApproxSwipe -= HandleSwipe;

		GRGame.onPlayerDie -= OnPlayerDie;
	}

	/// <summary>
	/// Kill and respawn are tied to enable state, unlike the other subscriptions.
	/// </summary>
	void OnEnable() {
		GRGameManager.onPlayerWasKilled += Killed;
		GRGameManager.onPlayerRespawn += Revive;
	}

	void OnDisable() {
		GRGameManager.onPlayerWasKilled -= Killed;
		GRGameManager.onPlayerRespawn -= Revive;
	}

	///// Methods /////

	void Activate () {
		isActive = true;
	}
	
	void Deactivate () {
		isActive = false;
	}

	void StartGame () {
		isKicking = false;
		lastMinuteSaveActive = false;

		isRushing = false;
		katTransform.localPosition = Vector3.up * normalYOffset;

		transform.position = startPosition;
		transform.rotation = Quaternion.identity;
		rigidbody.velocity = Vector3.zero;

		canChangeGravity = true;
		// suppressKick skips the same-direction, cooldown and re-arm checks, so Down is forced
		// even if it is already current; it still starts the cooldown and clears canChangeGravity,
		// so the first player switch waits for a grounded raycast.
		ChangeGravity(GravityDirection.Down, true);
		
		currentRegularForwardSpeed = initialForwardSpeed;
	}

	void EndGame () {
		// Undoes any death pose and kinematic freeze before the transform is reset.
		Revive ();

		isRushing = false;

		transform.position = startPosition;
		transform.rotation = Quaternion.identity;
		rigidbody.velocity = Vector3.zero;

		ChangeGravity(GravityDirection.Down, true);
	}

	void Killed () {
		Debug.Log("killedByLaser: "+killedByLaser);
		if(killedByLaser && electricSystem != null){
			electricSystem.Play();
			killedByLaser = false;
		}
		deathAnimation.Play(deathName);
		// Kinematic stops the physics response, and dead makes FixedUpdate, Update, swipes and
		// MoveCharacter return early.
		rigidbody.isKinematic = true;
		dead = true;
	}

	void Revive(){
		deathAnimation.Play(resetName);
		rigidbody.isKinematic = false;
		dead = false;
	}

	void FixedUpdate() {
		if(dead){
			return;
		}

		if (isActive == false) {
			return;
		}

		if (isRushing == false) {
			// Rushing applies no gravity, so only MoveCharacter's force moves it sideways.
			rigidbody.AddForce(currentGravity);
		}
		rigidbody.MovePosition(transform.position + Vector3.forward * currentForwardSpeed * Time.deltaTime);

		RaycastHit rayCastHit;
		// Grounded means a hit within groundedRayCastLength on groundedLayerMask along the current
		// gravity direction.
		if (Physics.Raycast(transform.position, currentGravity.normalized, out rayCastHit, groundedRayCastLength, groundedLayerMask) == true) {
			// Landing events fire only on the airborne-to-grounded transition; a kick landing
			// counts as hard.
			if (isGrounded == false) {
				if (isKicking == true) {
					if (onLandHard != null) {
						onLandHard();
					}

					isKicking = false;
				} else {
					if (onLand != null) {
						onLand();
					}
				}
				if (lastMinuteSaveActive) {
					GRAchievementHandler.instance.IncrementLastMinuteSaveAchievement();
					lastMinuteSaveActive = false;
				}
			}

			isGrounded = true;

			// Switching re-arms only when the body is grounded and the cooldown has expired.
			if (changeGravityCooldownTimer <= 0f) {
				canChangeGravity = true;
			}
		} else {
			isGrounded = false;
		}

		// Keeps the coordinate along the gravity axis and zeroes the other one, pulling the body
		// toward the middle of its wall. With gravity Down at (2, -3, z), the offset is (-2, 0,
		// 0); times 64 that gives -128, which is under the 256 clamp.
		if (isGrounded == true && isRushing == false) {
			Vector3 projection = new Vector3(0f, 0f, transform.position.z);

			if (currentDirection == GravityDirection.Down || currentDirection == GravityDirection.Up) {
				projection = new Vector3(0f, transform.position.y, transform.position.z);
			}
			if (currentDirection == GravityDirection.Right || currentDirection == GravityDirection.Left) {
				projection = new Vector3(transform.position.x, 0f, transform.position.z);
			}

			rigidbody.AddForce(Vector3.ClampMagnitude((projection - transform.position) * groundMoveSpeed, maxGroundMoveSpeed));
		}

		if (isRushing == true) {
			// Scales input into playing-field units; horizontal 0.5 * 4 gives a target x of 2.
			Vector2 controllerInput = new Vector2(InputManager.instance.horizontalInputNoDeadzone * rushHorizontalPlayingFieldFactor, InputManager.instance.verticalInputNoDeadzone * rushVerticalPlayingFieldFactor);
			MoveCharacter(controllerInput);
		}
	}

	void Update() {
		if(dead){
			return;
		}

		if (isActive == false) {
			return;
		}

		if (isRushing == true) {
			// The fraction left over is kept for the next frame, so high frame rates still emit.
			rushParticlesToEmit += rushParticleEmission * Time.deltaTime;
			rushParticleSystem.Emit(Mathf.FloorToInt(rushParticlesToEmit));
			rushParticlesToEmit -= Mathf.FloorToInt(rushParticlesToEmit);
			currentForwardSpeed = Mathf.Lerp(currentForwardSpeed, rushingForwardSpeed, Time.deltaTime * 6f);

			// Turns toward the velocity only while the body is farther than airDistanceThreshold
			// from the target.
			if (movePositionDistance > airDistanceThreshold) {
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, rigidbody.velocity), Time.deltaTime * rushingRotationSpeed);
			}
		} else {
			currentRegularForwardSpeed += Time.deltaTime * forwardSpeedIncreasePerSecond;
			currentForwardSpeed = Mathf.Lerp(currentForwardSpeed, currentRegularForwardSpeed, Time.deltaTime * 8f);

			// The cooldown counts down only while not rushing.
			if (changeGravityCooldownTimer > 0f) {
				changeGravityCooldownTimer -= Time.deltaTime;
			}

			if (Input.GetKeyDown(KeyCode.UpArrow) == true) {
				ChangeGravity(GravityDirection.Up);
			}
			if (Input.GetKeyDown(KeyCode.DownArrow) == true) {
				ChangeGravity(GravityDirection.Down);
			}
			if (Input.GetKeyDown(KeyCode.LeftArrow) == true) {
				ChangeGravity(GravityDirection.Left);
			}
			if (Input.GetKeyDown(KeyCode.RightArrow) == true) {
				ChangeGravity(GravityDirection.Right);
			}

			// Snaps upright when settled on a wall; otherwise it turns smoothly so that up points
			// away from gravity.
			if (isGrounded == true && changeGravityCooldownTimer <= 0f) {
				transform.rotation = Quaternion.LookRotation(Vector3.forward, -currentGravity);
			} else {
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Vector3.forward, -currentGravity.normalized), Time.deltaTime * rotationSpeed);
			}
		}
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawRay(transform.position, currentGravity.normalized * groundedRayCastLength);
	}

	///// Controller Methods /////

	bool HandleSwipe (SwipeDirection swipeDirection) {
		if(dead){
			return true;
		}

		switch (swipeDirection) {
			case SwipeDirection.Up:
				if (currentDirection == GravityDirection.Up) {
					return false;
				}
				ChangeGravity(GravityDirection.Up);
				return true;
			case SwipeDirection.Down:
				if (currentDirection == GravityDirection.Down) {
					return false;
				}
				ChangeGravity(GravityDirection.Down);
				return true;
			case SwipeDirection.Left:
				if (currentDirection == GravityDirection.Left) {
					return false;
				}
				ChangeGravity(GravityDirection.Left);
				return true;
			case SwipeDirection.Right:
				if (currentDirection == GravityDirection.Right) {
					return false;
				}
				ChangeGravity(GravityDirection.Right);
				return true;
			default:
				return true;
		}
	}

	/// <summary>
	/// Without suppressKick, a request is ignored if it repeats the current direction, the cooldown
	/// is running, or the player is rushing. If switching is not yet re-armed, the request is
	/// handed to the buffer routine.
	/// </summary>
	public void ChangeGravity(GravityDirection direction, bool suppressKick = false) {
		Debug.Log("ChangeGravity, suppressKick: "+suppressKick);
		if (!suppressKick) {
			if (direction == currentDirection || changeGravityCooldownTimer > 0f || isRushing == true) {
				return;
			}
		}
		if (suppressKick == false && canChangeGravity == false) {
			StartCoroutine(ChangeGravityBufferRoutine(direction));
			return;
		}
		// A change that gets past the re-arm check while airborne arms the last-minute-save count
		// for the next landing.
		if (isGrounded == false && changeGravityCooldownTimer <= 0f && isRushing == false && !suppressKick) {
			lastMinuteSaveActive = true;
		}

		changeGravityCooldownTimer = changeGravityCooldown;
		canChangeGravity = false;

		Vector3 gravityDir = Vector3.zero;
		switch (direction) {
			case GravityDirection.Up:
				gravityDir = Vector3.up;
				break;
			case GravityDirection.Down:
				gravityDir = Vector3.down;
				break;
			case GravityDirection.Left:
				gravityDir = Vector3.left;
				break;
			case GravityDirection.Right:
				gravityDir = Vector3.right;
				break;
		}

		// Switching while grounded launches the body. Reversing gravity gives a dot product of -1,
		// below -0.5, so it kicks along the new gravity. A perpendicular switch gives 0, so it
		// jumps off the old wall.
		if (suppressKick == false && isGrounded == true) {
			if (Vector3.Dot(currentGravity.normalized, gravityDir.normalized) < -0.5) {
				// Started and stopped by name, because Unity's string StopCoroutine only stops
				// coroutines started by name.
				StopCoroutine("KickRoutine");
				StartCoroutine("KickRoutine");
				rigidbody.velocity = gravityDir.normalized * kickVelocity;
				// Turns the body so the old gravity direction points up.
				transform.rotation = Quaternion.LookRotation(Vector3.forward, currentGravity);
				isKicking = true;

				if (onKick != null) {
					onKick();
				}
			} else {
				// The speed depends on the old wall's axis; for example, with gravity Down and a
				// Left switch, the velocity is up * 34.
				if (currentDirection == GravityDirection.Left || currentDirection == GravityDirection.Right) {
					rigidbody.velocity = -currentGravity.normalized * leftRightSideKickVelocity;
				}

				if (currentDirection == GravityDirection.Up || currentDirection == GravityDirection.Down) {
					rigidbody.velocity = -currentGravity.normalized * upDownSideKickVelocity;
				}

				if (onJump != null) {
					onJump();
				}
			}
		}

		// Assigned last, because the kick and jump above rely on the old gravity.
		currentGravity = gravityDir.normalized * gravity;
		currentDirection = direction;
	}

	/// <summary>
	/// Polls every frame for up to changeGravityBufferTime. If switching re-arms in time and the
	/// player is alive, it retries ChangeGravity, which applies every check again; otherwise the
	/// request is dropped.
	/// </summary>
	IEnumerator ChangeGravityBufferRoutine (GravityDirection direction) {
		float elapsedTime = 0f;

		while (elapsedTime < changeGravityBufferTime) {
			if (canChangeGravity == true) {
				break;
			}

			elapsedTime += Time.deltaTime;
			yield return null;
		}

		if (canChangeGravity == true) {
			if(dead){
				yield break;
			}
			ChangeGravity(direction);
		}
	}

	/// <summary>
	/// Zeroing time for one frame drops old trail points before the trail is moved onto the player;
	/// it then follows the player for kickTrailTime.
	/// </summary>
	IEnumerator KickRoutine () {
		float elapsedTime = 0f;
		float kickTrailRendererTime = kickTrailRenderer.time;
		kickTrailRenderer.time = 0f;
		yield return null;
		kickTrailRenderer.transform.position = transform.position;
		kickTrailRenderer.time = kickTrailRendererTime;
		while (elapsedTime < kickTrailTime) {
			kickTrailRenderer.transform.position = transform.position;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}

	///// Rushing Methods /////

	public void MoveCharacter (Vector2 targetPosition) {
		if(dead){
			return;
		}

		if (isRushing == true) {
			rushTargetPosition = targetPosition;
			Vector3 characterTargetPosition = new Vector3(rushTargetPosition.x, rushTargetPosition.y, transform.position.z);
			accelerometerIndicator.position = characterTargetPosition;
			movePositionDistance = Vector3.Distance(transform.position, characterTargetPosition);

			if (movePositionDistance > airDistanceThreshold) {
				rigidbody.AddForce(Vector3.ClampMagnitude((characterTargetPosition - transform.position) * airMoveSpeed, maxAirMoveSpeed));
			}
		}
	}

	public void SetRushingState (bool state) {
		isRushing = state;

		if (state == false) { // Rushing OFF
			lastMinuteSaveActive = false;
			if (onFreeFallExit != null) {
				onFreeFallExit();
			}
			katTransform.localPosition = (Vector3.up * normalYOffset);

			// Turning rushing off picks gravity toward the wall the body is closest to. At (3,
			// -1), |x| > |y| and x > 0, so gravity becomes Right. Ties go to the Up/Down branch.
			if (Mathf.Abs(transform.position.x) > Mathf.Abs(transform.position.y)) {
				if (transform.position.x > 0) {
					ChangeGravity(GravityDirection.Right, true);
				} else {
					ChangeGravity(GravityDirection.Left, true);
				}
			} else {
				if (transform.position.y > 0) {
					ChangeGravity(GravityDirection.Up, true);
				} else {
					ChangeGravity(GravityDirection.Down, true);
				}
			}
		} else { // Rushing ON
			movePositionDistance = 0f;
			if (onFreeFallEnter != null) {
				onFreeFallEnter();
			}
			lastMinuteSaveActive = false;
			katTransform.localPosition = (Vector3.up * rushingYOffset);
			InputManager.instance.ResetReference ();
		}
	}

	/// <summary>
	/// Resets position and gravity like StartGame, but keeps the forward-speed ramp.
	/// </summary>
	void OnPlayerDie () {
		isRushing = false;

		transform.position = startPosition;
		transform.rotation = Quaternion.identity;
		rigidbody.velocity = Vector3.zero;

		katTransform.localPosition = (Vector3.up * normalYOffset);

		canChangeGravity = true;
		ChangeGravity(GravityDirection.Down, true);
	}
}
