/*
 * Moves the camera with the target's z and blends layered camera animations from the target's
 * position, the player's rushing state and death. Left, right, up and down weights come from the
 * target's x and y scaled by maxXPos and maxYPos. Rushing widens the field of view, and the dead
 * clip fades in after a kill. Game initialize wires activation, death and game start, while enable
 * and disable wire kill and respawn, so those two follow the component's enabled state.
 */
using UnityEngine;

public class GRPlayerCamera : MonoBehaviour {
	public Transform cameraTarget;
	public GRPlayerController playerController;
	public Camera playerCamera;
	public Animation cameraAnimation;
	
	public string leftAnimation;
	public string rightAnimation;
	public float maxXPos;
	
	public string upAnimation;
	public string downAnimation;
	public float maxYPos;
	
	public string idleAnimation;
	public string rushingAnimation;
	
	public string deadAnimation;
	
	public float normalFov = 60.0f;
	public float rushingFov = 80.0f;
	
	public float fovLerpStrength = 6.0f;
	
	public float normalAnimationLerpStrength = 10.0f;
	public float rushingAnimationLerpStrength = 8.0f;
	
	public float deadLerpSpeed = 0.5f;
	
	bool dead = false;
	
	void Awake() {
		// Higher layers take priority: dead on layer 15 overrides the rushing, vertical and
		// horizontal offsets, which all sit above the idle base on layer 0.
		cameraAnimation[idleAnimation].layer = 0;
		
		cameraAnimation[rushingAnimation].layer = 10;
		
		cameraAnimation[deadAnimation].layer = 15;
		
		cameraAnimation[leftAnimation].layer = 5;
		cameraAnimation[rightAnimation].layer = 6;
		
		cameraAnimation[upAnimation].layer = 7;
		cameraAnimation[downAnimation].layer = 8;
		
		GRGame.onInitialize += Initialize;
		GRGame.onDeinitialize += Deinitialize;
	}
	
	void OnDestroy() {
		GRGame.onInitialize -= Initialize;
		GRGame.onDeinitialize -= Deinitialize;
		Deinitialize();
	}
	
	void Initialize() {
		GRGame.onActivateGame += Activate;
		GRGame.onPlayerDie += OnPlayerDie;
		
		GRGame.onGameStart += StartGame;
	}
	
	void Deinitialize() {
		GRGame.onActivateGame -= Activate;
		GRGame.onPlayerDie -= OnPlayerDie;
		
		GRGame.onGameStart -= StartGame;
	}
	
	void OnEnable() {
		GRGameManager.onPlayerWasKilled += Killed;
		GRGameManager.onPlayerRespawn += Revive;
	}
	
	void OnDisable() {
		GRGameManager.onPlayerWasKilled -= Killed;
		GRGameManager.onPlayerRespawn -= Revive;
	}
	
	void StartGame() {
		Revive();
		
	}
	
	void Activate() {
		// fade in idle animation every time....
		cameraAnimation[idleAnimation].weight = 1.0f;
		cameraAnimation[rushingAnimation].weight = 0.0f;
		
		cameraAnimation[leftAnimation].weight = 0.0f;
		cameraAnimation[rightAnimation].weight = 0.0f;
		
		cameraAnimation[upAnimation].weight = 0.0f;
		cameraAnimation[downAnimation].weight = 0.0f;
		
		cameraAnimation.Play(idleAnimation);
		cameraAnimation.Play(rushingAnimation);
		
		cameraAnimation.Play(leftAnimation);
		cameraAnimation.Play(rightAnimation);
		
		cameraAnimation.Play(upAnimation);
		cameraAnimation.Play(downAnimation);
		
		cameraAnimation.Play(deadAnimation);
	}

	void LateUpdate() {
		// apply z position of target
		transform.position = new Vector3(transform.position.x, transform.position.y, cameraTarget.position.z);

		// With both limits at 2, a target at x = 3, y = 2 clamps to (1, 1). Its length is about
		// 1.41, so it is normalized to about (0.71, 0.71).
		Vector2 position = new Vector2(Mathf.Clamp(cameraTarget.position.x / maxXPos, -1.0f, 1.0f), Mathf.Clamp(cameraTarget.position.y / maxYPos, -1.0f, 1.0f));
		if(position.magnitude > 1.0f) {
			position = position.normalized;
		}

		// Each weight eases toward the positive part of its axis, so at most one of left or right,
		// and one of up or down, has a non-zero target.
		cameraAnimation[leftAnimation].weight = Mathf.Lerp(cameraAnimation[leftAnimation].weight, Mathf.Clamp01(-position.x), Time.deltaTime * normalAnimationLerpStrength);
		cameraAnimation[rightAnimation].weight = Mathf.Lerp(cameraAnimation[rightAnimation].weight, Mathf.Clamp01(position.x), Time.deltaTime * normalAnimationLerpStrength);

		cameraAnimation[upAnimation].weight = Mathf.Lerp(cameraAnimation[upAnimation].weight, Mathf.Clamp01(position.y), Time.deltaTime * normalAnimationLerpStrength);
		cameraAnimation[downAnimation].weight = Mathf.Lerp(cameraAnimation[downAnimation].weight, Mathf.Clamp01(-position.y), Time.deltaTime * normalAnimationLerpStrength);

		cameraAnimation[rushingAnimation].weight = Mathf.Lerp(cameraAnimation[rushingAnimation].weight, playerController.isRushing ? 1 : 0, Time.deltaTime * rushingAnimationLerpStrength);

		// apply fov
		playerCamera.fov = Mathf.Lerp(playerCamera.fov, playerController.isRushing ? rushingFov : normalFov, Time.deltaTime * fovLerpStrength);
		
		// lerp dead animation
		cameraAnimation[deadAnimation].weight = Mathf.Lerp(cameraAnimation[deadAnimation].weight, dead ? 1 : 0, Time.deltaTime * deadLerpSpeed);
	}
	
	
	void OnPlayerDie() {
		// fade in idle animation every time....
		cameraAnimation[idleAnimation].weight = 1.0f;
		cameraAnimation[rushingAnimation].weight = 0.0f;
		
		cameraAnimation[leftAnimation].weight = 0.0f;
		cameraAnimation[rightAnimation].weight = 0.0f;
		
		cameraAnimation[upAnimation].weight = 0.0f;
		cameraAnimation[downAnimation].weight = 0.0f;
		
		cameraAnimation.Play(idleAnimation);
		cameraAnimation.Play(rushingAnimation);
		
		cameraAnimation.Play(leftAnimation);
		cameraAnimation.Play(rightAnimation);
		
		cameraAnimation.Play(upAnimation);
		cameraAnimation.Play(downAnimation);
		
		cameraAnimation.Play(deadAnimation);
	}

	void Killed () {
		dead = true;
	}
	
	void Revive() {
		dead = false;
		// The weight is set to zero at once, so a respawn drops the death pose immediately instead
		// of fading it out.
		cameraAnimation[deadAnimation].weight = 0f;
	}
}
