using UnityEngine;

/// <summary>
/// This script is used to reset an incremental achievement. Useful for 
/// instances where the player hits a platform, thus resetting the achievement.
/// </summary>
public class OnTriggerResetIncrementalAchievement : MonoBehaviour
{
    public IncrementalAchievement achievement;

    private void OnTriggerEnter()
    {
        // Any trigger entry zeroes the counter, but achievement progress already recorded stays.
        achievement.ResetCounter();
    }
}
