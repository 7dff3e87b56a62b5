using UnityEngine;

/// <summary>
/// Activates one of its obstacles per spawn and hides it again later. The jump and roll flags
/// decide which index is used.
/// </summary>
public class UNCRunObstacleChooser : MonoBehaviour
{
    public UNCRunObstacle[] obstacles;

    public Vector3 poolPosition;
    public bool spawnsJump = true;
    public bool spawnsRoll = true;

    int chosen = -1;

    public void ChooseObstacle(float czSpawnChance)
    {
        if (spawnsJump && spawnsRoll)
        {
            chosen = Random.Range(0, obstacles.Length);
        }
        else if (spawnsJump && !spawnsRoll)
        {
            // Jump-only always uses index 1 and roll-only index 0, so the array order must match
            // these flags.
            chosen = 1;
        }
        else if (!spawnsJump && spawnsRoll)
        {
            chosen = 0;
        }

        obstacles[chosen].Activate();
    }

    public void HideCurrent()
    {
        if (chosen >= 0)
        {
            obstacles[chosen].gameObject.SetActive(false);
            // Resetting to -1 makes a second HideCurrent call do nothing.
            chosen = -1;
        }
    }
}
