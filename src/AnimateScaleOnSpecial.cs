/*
 * Pulses this object's uniform scale from a curve while the special power is full. It eases the
 * scale back to 1 when the special is used, and snaps it to 1 on depletion or at a game start.
 */
using UnityEngine;

public class AnimateScaleOnSpecial : MonoBehaviour
{
    public AnimationCurve alphaCurve;
    public float lerpStrength = 6f;

    private bool isActive = false;

    private Transform ownTransform;

    private void Awake()
    {
        ownTransform = transform;
        SpecialPowerManager.onSpecialFull += SpecialFull;
        SpecialPowerManager.onSpecialDepleted += ResetTween;
        SpecialPowerManager.onSpecialUsed += SpecialUsed;
        LBPKGame.onGameStart += ResetTween;
    }

    private void OnDestroy()
    {
        SpecialPowerManager.onSpecialFull -= SpecialFull;
        SpecialPowerManager.onSpecialDepleted -= ResetTween;
        SpecialPowerManager.onSpecialUsed -= SpecialUsed;
        LBPKGame.onGameStart -= ResetTween;
    }

    private void LateUpdate()
    {
        if (isActive)
        {
            // The curve value is a scale factor, read at the fractional second so that the pulse
            // repeats every second.
            ownTransform.localScale = Vector3.Lerp(ownTransform.localScale,
                Vector3.one * alphaCurve.Evaluate(Mathf.Repeat(Time.time, 1)), Time.deltaTime * lerpStrength);
        }
        else
        {
            // Unity compares vectors approximately, so the easing stops once the scale is within a
            // tiny distance of one.
            if (ownTransform.localScale != Vector3.one)
                ownTransform.localScale = Vector3.Lerp(ownTransform.localScale, Vector3.one, Time.deltaTime * lerpStrength);
        }
    }

    private void ResetTween()
    {
        isActive = false;

        ownTransform.localScale = Vector3.one;
    }

    private void SpecialFull()
    {
        isActive = true;
    }

    private void SpecialUsed()
    {
        isActive = false;
    }
}
