/*
 * Returns the longest length of the named clip across the given Animation components, or 0 for an
 * empty array.
 */
using UnityEngine;

public class AnimationHelper
{
	public static float CalculateAnimationLength(UnityEngine.Animation[] animationNodes, string animationName)
	{
		float max_animation_length = 0;

		foreach(UnityEngine.Animation node in animationNodes)
		{
			if(node[animationName].length > max_animation_length)
				max_animation_length = node[animationName].length;
		}

		return max_animation_length;
	}
}
