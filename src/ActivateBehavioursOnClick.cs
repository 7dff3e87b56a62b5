/*
 * Sets every listed behaviour to defaultState on load, then toggles each one on every click.
 */
using UnityEngine;

public class ActivateBehavioursOnClick : MonoBehaviour
{
    public bool defaultState = false;
    public Behaviour[] behaviours;

    void Awake()
    {
        foreach (Behaviour b in behaviours)
            b.enabled = defaultState;
    }

    void OnClick()
    {
        // flip the state
        foreach (Behaviour b in behaviours) 
            b.enabled = !b.enabled;
    }
}
