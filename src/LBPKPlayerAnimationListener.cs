/*
 * Plays a named clip on the player's Animation as a weighted overlay. It fades the weight in,
 * waits until fadeOutTime before the clip's end, fades out, then stops the clip. Triggers reach it
 * through the static instance.
 */
using UnityEngine;
using System.Collections;

public class LBPKPlayerAnimationListener : MonoBehaviour {
	public static LBPKPlayerAnimationListener instance;

	public Animation playerAnimation;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	public Coroutine PlayAnimation(string animationName, int layer, float fadeInTime, float fadeOutTime) {
		// A clip that is already playing is not restarted, and the method returns null.
		if(playerAnimation.IsPlaying(animationName)) {
			return null;
		}

		playerAnimation[animationName].layer = layer;
		// The weight is set to zero before Play so that the fade-in starts from nothing.
		playerAnimation[animationName].weight = 0;

		return StartCoroutine(AnimationRoutine(animationName, fadeInTime, fadeOutTime));
	}

	IEnumerator AnimationRoutine(string animationName, float fadeInTime, float fadeOutTime) {
		playerAnimation.Play(animationName);

		float lerpValue = 0;

		while(lerpValue < 1) {
			if(fadeInTime > 0) {
				// With fadeInTime 0.3 at 60 fps, about 0.056 is added per frame, so full weight
				// arrives after 18 frames. A zero fade time jumps straight to 1.
				lerpValue += Time.deltaTime/fadeInTime;
			} else {
				lerpValue = 1;
			}

			playerAnimation[animationName].weight = Mathf.Lerp(0, 1, lerpValue);
			yield return null;
		}

		// For a 2-second clip with a 0.3 fade-out, the fade begins once the clip time reaches 1.7.
		while(playerAnimation[animationName].time < playerAnimation[animationName].length - fadeOutTime) {
			yield return null;
		}

		lerpValue = 0;

		while(lerpValue < 1) {
			if(fadeOutTime > 0) {
				lerpValue += Time.deltaTime/fadeOutTime;
			} else {
				lerpValue = 1;
			}
			
			playerAnimation[animationName].weight = Mathf.Lerp(1, 0, lerpValue);
			yield return null;
		}

		playerAnimation.Stop(animationName);
	}
}
