/*
 * Reports when a looping run animation's time crosses a configured step frame. Awake converts
 * frames to seconds; each CheckStep compares the new time with the previous call's time.
 */
using UnityEngine;

public class GRPlayerStepManager : MonoBehaviour {
	public float runOffset = 0f;
	public AnimationClip runClip = null;
	public int runLengthInFrames;
	public float[] runStepFrames;

	private float[] runStepTimes = null;
	private float previousTime = 0;

	void Awake() {
		ConvertFramesToTimes();
	}

	public bool CheckStep(float animationTime) {
		animationTime += runOffset;

		// A time lower than the previous one means the loop wrapped; a step is reported if the
		// last step lay ahead of the previous time.
		if (animationTime < previousTime) {
			if (runStepTimes[runStepTimes.Length - 1] > previousTime) {
				previousTime = animationTime;
				return true;
			}
		} else {
			for (int index = 0; index < runStepTimes.Length; index++) {
				if (runStepTimes[index] > previousTime && runStepTimes[index] <= animationTime) {
					previousTime = animationTime;
					return true;
				}
			}
		}

		previousTime = animationTime;
		return false;
	}

	void ConvertFramesToTimes() {
		runStepTimes = new float[runStepFrames.Length];

		for (int index = 0; index < runStepTimes.Length; index++) {
			// Frame 10 of 20 in a 0.8 s clip gives 0.4 s.
			runStepTimes[index] = (runStepFrames[index] / runLengthInFrames) * runClip.length;
		}
	}
}
