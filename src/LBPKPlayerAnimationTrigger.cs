/*
 * Whenever any collider enters this trigger, it asks the player animation listener to play the
 * configured clip. The listener ignores the request if that clip is already playing.
 */
using UnityEngine;

public class LBPKPlayerAnimationTrigger : MonoBehaviour {
	public string animationName;
	public int layer = 0;
	public float fadeInTime = 0.3f;
	public float fadeOutTime = 0.3f;

	void OnTriggerEnter() {
		LBPKPlayerAnimationListener.instance.PlayAnimation(animationName, layer, fadeInTime, fadeOutTime);
	}
}
