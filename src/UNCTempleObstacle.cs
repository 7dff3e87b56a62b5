using UnityEngine;

/// <summary>
/// Applies the run obstacle's check to a temple player: while any collider overlaps, the player
/// dies unless exactly in the required jump or roll state. The flags are fixed in the inspector.
/// </summary>
public class UNCTempleObstacle : MonoBehaviour
{
    [SerializeField] bool requireJumping;
    [SerializeField] bool requireRolling;
    [SerializeField] UNCGamePlayerTemple player;

    void Awake()
    {
        if (!player)
        {
            Debug.LogError("Set player for " + name + " in editor!");
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if ((requireJumping && !requireRolling && !(player.GetJumping() && !player.GetRolling())) ||
            (requireRolling && !requireJumping && !(player.GetRolling() && !player.GetJumping())) ||
            requireJumping && requireRolling && !(player.GetJumping() && player.GetRolling()))
        {
            HitObstacle();
        }
    }

    void HitObstacle()
    {
        // Any obstacle with the roll flag, including jump-and-roll, passes true to Die.
        if (requireRolling)
        {
            player.Die(true, "Roll Obstacle");
        }
        else
        {
            player.Die(false, "Jump Obstacle");
        }
    }
}
