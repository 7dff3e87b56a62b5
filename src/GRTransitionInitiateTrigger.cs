/*
 * Starts the manager's colour and skybox transition whenever a collider enters.
 */
using UnityEngine;

public class GRTransitionInitiateTrigger : MonoBehaviour
{
    public GRLevelModuleManager manager;

    private void OnTriggerEnter()
    {
        manager.DoTransition();
    }

}
