/*
 * Enables the listed behaviours and the optional collider while the special power is full, and
 * disables them when it is depleted or used. The subscriptions last from Awake to OnDestroy, so
 * they act even while this component is disabled.
 */
using UnityEngine;

public class ActivateBehavioursOnSpecial : MonoBehaviour
{
    public Behaviour[] controlledBehaviours;
    public Collider controlledCollider;

    private void Awake()
    {
        SpecialPowerManager.onSpecialFull += SpecialFull;
        SpecialPowerManager.onSpecialDepleted += SpecialDepleted;
        // Using the special is handled the same way as running out.
        SpecialPowerManager.onSpecialUsed += SpecialDepleted;
    }

    private void OnDestroy()
    {
        SpecialPowerManager.onSpecialFull -= SpecialFull;
        SpecialPowerManager.onSpecialDepleted -= SpecialDepleted;
        SpecialPowerManager.onSpecialUsed -= SpecialDepleted;
    }

    private void SpecialFull()
    {
        foreach (Behaviour behaviour in controlledBehaviours)
            behaviour.enabled = true;
        if (controlledCollider != null)
            controlledCollider.enabled = true;
    }

    private void SpecialDepleted()
    {
        foreach (Behaviour behaviour in controlledBehaviours)
            behaviour.enabled = false;
        if (controlledCollider != null)
            controlledCollider.enabled = false;
    }
}
