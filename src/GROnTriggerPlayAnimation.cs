/*
 * Plays a clip on the target animation when something enters this trigger, enabling the listed
 * renderers first. ResetAnimation rewinds the clip to its first frame and hides those renderers
 * again.
 */
using UnityEngine;

public class GROnTriggerPlayAnimation : MonoBehaviour {
	public Animation targetAnimation;
	public AnimationClip animationClip;
	public Renderer[] animationRenderers;
	public bool playerRelativeSpeed = false;
	public float playerRelativeSpeedFactor = 1.0f;
	
	void Awake() {
		targetAnimation.playAutomatically = false;
	}
	
	void OnTriggerEnter(Collider other) {
		Debug.Log(name + " OnTriggerEnter, playerRelativeSpeed:" + playerRelativeSpeed);
		if(playerRelativeSpeed) {
			GRPlayerController player = other.GetComponent<GRPlayerController>();
			if(player != null) {
				Debug.Log("has playerController");
				// For example, a player moving at 12 with a factor of 0.5 plays the clip at speed
				// 6.
				targetAnimation[animationClip.name].speed = player.currentForwardSpeed * playerRelativeSpeedFactor;
			}
		}
		
		foreach(Renderer animationRenderer in animationRenderers) {
			animationRenderer.enabled = true;
		}
		
		targetAnimation.Play(animationClip.name);
	}
	
	public void ResetAnimation() {
		targetAnimation.Stop();
		targetAnimation.gameObject.SampleAnimation(animationClip, 0.0f);
		
		foreach(Renderer animationRenderer in animationRenderers) {
			animationRenderer.enabled = false;
		}
	}
}
