using UnityEngine;

/// <summary>
/// Tells when a footstep falls in the run or balance cycle. Step frames are converted to clip
/// times once; each movement keeps its own previous time.
/// </summary>
public class UNCGamePlayerStepManager : MonoBehaviour
{
	public enum movements { run, balance }

	[System.Serializable]
	public class StepInfo
	{
		public float offset = 0f;
		public AnimationClip clip = null;
		public int lengthInFrames;
		public float[] stepFrames;

		[HideInInspector]
		public float[] stepTimes;
		[HideInInspector]
		public float previousTime;
	}

	public static UNCGamePlayerStepManager instance;

	public StepInfo run;
	public StepInfo balance;

	void Awake()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}

		instance = this;

		ConvertFramesToTimes(run);
		ConvertFramesToTimes(balance);
	}

	/// <summary>
	/// True when a step time is crossed since the last call for this movement, at most one per
	/// call. When time goes backwards (a loop), it is a step only if the last step time lay beyond
	/// the previous time.
	/// </summary>
	public bool CheckStep(movements movement, float animationTime)
	{
		StepInfo info = movement == movements.run ? run : balance;

		if(info.stepTimes.Length == 0)
		{
			return false;
		}

		animationTime += info.offset;

		bool step = false;
		if(animationTime < info.previousTime)
		{
			step = info.stepTimes[info.stepTimes.Length - 1] > info.previousTime;
		}
		else
		{
			for(int index = 0; index < info.stepTimes.Length; index++)
			{
				if(info.stepTimes[index] > info.previousTime && info.stepTimes[index] <= animationTime)
				{
					step = true;
					break;
				}
			}
		}

		info.previousTime = animationTime;
		return step;
	}

	void ConvertFramesToTimes(StepInfo info)
	{
		info.stepTimes = new float[info.stepFrames == null ? 0 : info.stepFrames.Length];

		for(int index = 0; index < info.stepTimes.Length; index++)
		{
			// E.g. frame 10 of 30 in a 1 s clip gives 0.333 s.
			info.stepTimes[index] = (info.stepFrames[index] / info.lengthInFrames) * info.clip.length;
		}
	}
}
