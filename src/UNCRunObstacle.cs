using UnityEngine;

/// <summary>
/// Kills the player while it overlaps, unless the player is in the required jump or roll state.
/// When activated, it shows one random visual variant.
/// </summary>
public class UNCRunObstacle : MonoBehaviour
{
    [SerializeField] GameObject[] visuals;

    public bool requireJumping;
    public bool requireRolling;
    public UNCGamePlayerRun player;

    void Awake()
    {
        if (!player)
        {
            Debug.LogError("Set player for " + name + " in editor!");
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Each flag setting needs an exact state: jump-only needs jumping without rolling,
        // roll-only needs rolling without jumping, and both flags need both states. With neither
        // flag set, nothing kills.
        if ((requireJumping && !requireRolling && !(player.GetJumping() && !player.GetRolling())) ||
            (requireRolling && !requireJumping && !(player.GetRolling() && !player.GetJumping())) ||
            requireJumping && requireRolling && !(player.GetJumping() && player.GetRolling()))
        {
            HitObstacle();
        }
    }

    void HitObstacle()
    {
        // Any obstacle with the roll flag, including jump-and-roll, passes true to Die; the rest
        // pass false.
        if (requireRolling)
        {
            player.Die(true, "Roll Obstacle");
        }
        else
        {
            player.Die(false, "Jump Obstacle");
        }
    }

    public void Activate()
    {
        gameObject.SetActive(true);

        if (visuals.Length > 0)
        {
            for (int i = 0; i < visuals.Length; i++)
            {
                // All variants are hidden first, so exactly one remains visible after the random
                // pick.
                visuals[i].SetActive(false);
            }

            visuals[Random.Range(0, visuals.Length)].SetActive(true);
        }
    }
}
