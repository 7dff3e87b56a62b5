/*
 * Runs the flag check once, a configurable number of seconds after the object starts.
 */
using UnityEngine;
using System.Collections;

public class CheckBoolsOnStartAchievement : CheckBoolsAchievement
{
    public float delayBeforeChecking = 3f;

    private IEnumerator Start()
    {
        yield return FrameRateIndependentWait.FPSIndependentWaitForSeconds(delayBeforeChecking, this);
        CheckBools();
    }
}
