/*
 * Chooses the player's animations from GRPlayerController events and grounded state while the game
 * is active. The grounded and in-air loops share layer 1 and are crossfaded each frame. Jump,
 * kick, land rush, land, suspend and resume sit on higher layers, so they override the loops while
 * they play. Footsteps are detected from the grounded clip's time and raised through onStep.
 * Landings emit particle bursts and then run LandRoutine, which fades out the land clip's weight.
 */
using UnityEngine;
using System.Collections;

public class GRPlayerAnimationController : MonoBehaviour {
	public delegate void StateHandler();
	// called when a footstep occurs
	public static event StateHandler onStep;
	
	public GRPlayerController playerController;
	public Animation playerAnimation;
	
	public string groundedAnimationName;
	public string inAirAnimationName;
	public string jumpAnimationName;
	public string kickAnimationName;
	public string landAnimationName;
	public string landRushAnimationName;
	
	public string suspendAnimationName;
	public string resumeAnimationName;
	
	public GRPlayerStepManager stepManager;
	
	public float footstepWeightThreshold = 0.5f;
	
	public ParticleEmissionInfo[] playerLandHardParticles;
	public ParticleEmissionInfo[] playerLandSoftParticles;
	
	public ParticleSystem specialPickupParticle;
	
	bool isActive = false;
	
	void Awake() {
		GRPlayerController.onJump += HandleonJump;
		GRPlayerController.onKick += HandleonKick;
		GRPlayerController.onLand += HandleonLandSoft;
		GRPlayerController.onLandHard += HandleonLandHard;
		
		GRGame.onActivateGame += Activate;
		GRGame.onDeactivateGame += Deactivate;
		
		playerAnimation[groundedAnimationName].layer = 1;
		playerAnimation[inAirAnimationName].layer = 1;
		playerAnimation[jumpAnimationName].layer = 8;
		playerAnimation[kickAnimationName].layer = 9;
		playerAnimation[landAnimationName].layer = 11;
		playerAnimation[landRushAnimationName].layer = 10;
		
		playerAnimation[suspendAnimationName].layer = 15;
		playerAnimation[resumeAnimationName].layer = 15;
	}
	
	void OnDestroy() {
		GRPlayerController.onJump -= HandleonJump;
		GRPlayerController.onKick -= HandleonKick;
		GRPlayerController.onLand -= HandleonLandSoft;
		GRPlayerController.onLandHard -= HandleonLandHard;
		
		GRGame.onActivateGame -= Activate;
		GRGame.onDeactivateGame -= Deactivate;
	}
	
	void Activate() {
		isActive = true;
	}
	void Deactivate() {
		isActive = false;
	}

	void Update() {
		if(!isActive) {
			return;
		}
		
		if(playerController.isGrounded) {
			// normal movement
			playerAnimation.CrossFade(groundedAnimationName);
			
			// run footstep stuff
			if(stepManager.CheckStep(Mathf.Repeat(playerAnimation[groundedAnimationName].time, playerAnimation[groundedAnimationName].length))) {
				// check for special conditions
				if(playerAnimation[landAnimationName].weight > footstepWeightThreshold) {
					return;
				}
				
				// special conditions ok, step!
				if(onStep != null) {
					onStep();
				}
			}
		} else {
			// air movement
			
			playerAnimation.CrossFade(inAirAnimationName);
		}
	}
	
	void HandleonKick() {
		// Stopping the land clip first keeps its higher layer from covering the kick.
		playerAnimation.Stop(landAnimationName);
		playerAnimation.CrossFade(kickAnimationName, 0.05f);
	}
	
	void HandleonJump() {
		playerAnimation.Stop(landAnimationName);
		playerAnimation.CrossFade(jumpAnimationName, 0.1f);
	}
	
	void HandleonLandSoft() {
		foreach(ParticleEmissionInfo particleEmission in playerLandSoftParticles) {
			particleEmission.particleSystem.Emit(particleEmission.emissionRate);
		}
		
		HandleonLandAnimation();
	}
	
	void HandleonLandHard() {
		foreach(ParticleEmissionInfo particleEmission in playerLandHardParticles) {
			particleEmission.particleSystem.Emit(particleEmission.emissionRate);
		}
		
		HandleonLandAnimation();
	}
	
	void HandleonLandAnimation() {
		// Stopping both the coroutine and the land clip lets a new landing start at full weight
		// instead of continuing an earlier fade.
		StopCoroutine("LandRoutine");
		playerAnimation.Stop(landAnimationName);
		playerAnimation.Stop(kickAnimationName);
		playerAnimation.Stop(jumpAnimationName);
		
		StartCoroutine("LandRoutine");
	}
	
	IEnumerator LandRoutine() {
		playerAnimation.CrossFade(landAnimationName, 0.025f);
		float duration = playerAnimation.GetClip(landAnimationName).length;
		// delay
		yield return new WaitForSeconds(duration * 0.1f);
		
		// duration
		float lerpValue = 0.0f;
		while(lerpValue < 1.0f) {
			lerpValue += Time.deltaTime / (duration * 0.3f);
			playerAnimation[landAnimationName].weight = Mathf.Lerp(1.0f, 0.0f, lerpValue);
			yield return null;
		}
	}
	
	public void PlaySpecialPickupParticles() {
		specialPickupParticle.Play();
	}
}
