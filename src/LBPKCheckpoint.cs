/*
 * A trigger for one checkpoint: any collider entering it reports this checkpoint's index, assigned
 * by the manager, back to LBPKCheckpointManager and plays a sound.
 */
using UnityEngine;

public class LBPKCheckpoint : MonoBehaviour
{
    public Transform respawnPosition;
    public string checkpointSound = "Checkpoint";

    private int index;
    private LBPKCheckpointManager manager;

    public void Initialize(LBPKCheckpointManager checkpointManager, int checkpointIndex)
    {
        index = checkpointIndex;
        manager = checkpointManager;
    }

    void OnTriggerEnter()
    {
        manager.HandleCheck(index);
        AudioManager.instance.Play(checkpointSound);
    }
}
