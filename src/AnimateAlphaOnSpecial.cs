/*
 * Pulses a widget's alpha from a curve while the special power is full. It fades the widget out
 * when the special is used, and snaps it to transparent on depletion or at a game start.
 */
using UnityEngine;

public class AnimateAlphaOnSpecial : MonoBehaviour
{
    public UIWidget targetWidget;
    public AnimationCurve alphaCurve;
    public float lerpStrength = 6f;

    private bool isActive = false;

    private void Awake()
    {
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
            // Repeat gives the fractional second, so the curve loops once a second; at 12.25 s it
            // is read at 0.25. With a lerp strength of 6 and a 1/60 s frame, each frame closes 10%
            // of the gap.
            targetWidget.color = Color.Lerp(targetWidget.color,
                new Color(1, 1, 1, alphaCurve.Evaluate(Mathf.Repeat(Time.time, 1))), Time.deltaTime * lerpStrength);
        }
        else
        {
            if (targetWidget.color.a != 0)
                targetWidget.color = Color.Lerp(targetWidget.color,
                    new Color(1, 1, 1, 0), Time.deltaTime * lerpStrength);
        }
    }

    private void ResetTween()
    {
        isActive = false;

        targetWidget.color = new Color(1, 1, 1, 0);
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
