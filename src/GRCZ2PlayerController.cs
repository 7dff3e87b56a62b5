/*
 * Drives a runner that moves forward at a constant speed while vertical swipes flip gravity
 * between down and up. Game initialize and deinitialize add and remove the activate, deactivate
 * and swipe handlers. Only while active does Update move the CharacterController, blend gravity
 * toward the chosen direction, and choose run, idle, jump or land animations from the collision
 * flags. LateUpdate turns the art root so its up axis points away from the current gravity.
 */
using UnityEngine;
using System.Collections;

public class GRCZ2PlayerController : MonoBehaviour {
	// constant forward velocity
	public float zVelocity = 10.0f;
	
	// constant gravity
	public float gravity = 10.0f;
	
	// cursor related rotation
	public float rotationSpeed = 6.0f;
	public float gravityChangeSpeed = 14.0f;
	
	public Transform artRoot;
	
	public Animation playerAnimation;
	public string runAnimation = "Run";
	public string jumpAnimation = "Jump";
	public string idleAnimation = "Idle";
	public string landAnimation = "Land";
	
	public string jumpAudio = "KatKick";
	public string landAudio = "KatLand";
	
	private SwipeDirection currentDirection = SwipeDirection.Right;
	
	private bool wasGrounded = false;
	private bool sideBlocked = false;
	private bool isActive = false;
	
	private float currentGravity = 0.0f;
	
	private CharacterController controller;
	private float groundedTimer = 0.0f;
	public float groundedTime = 0.1f;
	
	void Awake() {
		controller = GetComponent<CharacterController>();
		
		// connect game callbacks
		GRCZ2Game.onInitialize += Initialize;
		GRCZ2Game.onDeinitialize += Deinitialize;
		
		// setup animations
		playerAnimation[landAnimation].layer = 10;
	}
	
	void OnDestroy() {
		// unregister game callbacks
		GRCZ2Game.onInitialize -= Initialize;
		GRCZ2Game.onDeinitialize -= Deinitialize;
		Deinitialize();
	}
	
	void Initialize() {
		GRCZ2Game.onActivateGame += Activate;
		GRCZ2Game.onDeactivateGame += Deactivate;
		
		TouchInputHandler.onApproxSwipe += HandleSwipe;
	}
	
	void Deinitialize() {
		GRCZ2Game.onActivateGame -= Activate;
		GRCZ2Game.onDeactivateGame -= Deactivate;
		
		TouchInputHandler.onApproxSwipe -= HandleSwipe;
	}
	
	void Activate() {
		wasGrounded = false;
		isActive = true;
		
		transform.rotation = Quaternion.identity;
		transform.localPosition = Vector3.zero;
		
		currentGravity = 0.0f;
		// Forces gravity down on each activation. If the direction is already Down the swipe is
		// rejected, but the result is the same.
		HandleSwipe(SwipeDirection.Down);
	}
	
	void Deactivate() {
		isActive = false;
	}
	// returns if a new direction was accepted
	bool HandleSwipe(SwipeDirection direction) {
		// Left, Right and repeats of the current direction are rejected, so only a vertical swipe
		// to the other side changes gravity.
		if(currentDirection == direction || direction == SwipeDirection.Left || direction == SwipeDirection.Right) {
			return false;
		}
		
		playerAnimation.Stop(landAnimation); // if we are in the middle of the landinganimation, stop it.
		StopCoroutine("LandRoutine");
		
		// Clearing the timer ends the grounded grace period on the next airborne frame, so the
		// next contact counts as a fresh landing.
		groundedTimer = 0f;
		
		// update gravity direction
		currentDirection = direction;
		
		// play with on swipe sounds
		AudioManager.instance.Play(jumpAudio);
		
		return true;
	}
	
	void Update() {
		if(!isActive) {
			return;	
		}

		// With gravityChangeSpeed 14 at 60 fps, each frame closes about 23% of the gap, so a flip
		// from -10 reaches about +8.6 after ten frames.
		currentGravity = Mathf.Lerp(currentGravity, currentDirection == SwipeDirection.Down ? -gravity : gravity, Time.deltaTime * gravityChangeSpeed);
		
		Vector3 moveDelta = new Vector3(0.0f, currentGravity, zVelocity);
		controller.Move(moveDelta * Time.deltaTime);
		
		HandleGrounded();
	}
	
	void LateUpdate() {
		if(!isActive) {
			return;	
		}
		
		artRoot.rotation = Quaternion.Lerp(artRoot.rotation, Quaternion.LookRotation(Vector3.forward, Vector3.up * -currentGravity), Time.deltaTime * rotationSpeed);
	}
	
	void HandleGrounded() {
		if((controller.collisionFlags & CollisionFlags.Sides) != 0) {
			GRAchievementHandler.instance.DeactivateNoWallAchievement();
			sideBlocked = true;
		} else {
			sideBlocked = false;
		}
		
		// Touching the ceiling also counts as landing, since gravity can point up.
		if((controller.collisionFlags & CollisionFlags.Above) != 0 || (controller.collisionFlags & CollisionFlags.Below) != 0) {
			// we landed! :P
			if(!wasGrounded) {
				playerAnimation.Stop(landAnimation);
				StopCoroutine("LandRoutine");
				StartCoroutine("LandRoutine");
			} else {
				if(sideBlocked) {
					playerAnimation.CrossFade(idleAnimation); // idle
				} else {
					playerAnimation.CrossFade(runAnimation); // run
				}
			}
			
			// After contact is lost, wasGrounded stays true for groundedTime seconds, so brief
			// gaps do not restart the landing routine.
			groundedTimer = groundedTime;
			wasGrounded = true;
		} else {
			groundedTimer -= Time.deltaTime;
			if(groundedTimer <= 0f) {
				wasGrounded = false;
			} else {
				wasGrounded = true;
			}
			
			playerAnimation.CrossFade(jumpAnimation); // jump
		}
		
	}
	
	IEnumerator LandRoutine() {
		playerAnimation[landAnimation].weight = 1.0f;
		playerAnimation.Play(landAnimation);
		
		// play land sound
		AudioManager.instance.Play(landAudio);
		
		// delay
		yield return new WaitForSeconds(playerAnimation[landAnimation].length * 0.25f);
		
		// duration
		float lerpValue = 0.0f;
		while(lerpValue < 1.0f) {
			lerpValue += Time.deltaTime / (playerAnimation[landAnimation].length * 0.75f);
			playerAnimation[landAnimation].weight = Mathf.Lerp(1.0f, 0.0f, lerpValue);
			yield return null;
		}
	}
	
	void OnGameEnd() {
		transform.localPosition = Vector3.zero;
	}
}
