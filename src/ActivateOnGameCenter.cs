/*
 * Disables every listed MonoBehaviour each time this object is enabled.
 */
using UnityEngine;

public class ActivateOnGameCenter : MonoBehaviour
{
    [SerializeField] private MonoBehaviour[] monoBehaviours;

    private void OnEnable()
    {
        foreach (MonoBehaviour monoBehaviour in monoBehaviours)
            monoBehaviour.enabled = false;
    }
}
