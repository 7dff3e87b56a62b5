/*
 * Turns a checkbox into a boost toggle that must book a token from TokenManager. When checking
 * succeeds in booking, the widgets tween to their on look and state becomes true. When booking
 * fails, the checkbox is forced back to unchecked. Unchecking tweens the widgets to their off
 * look, releases one booked token and clears state.
 */
using UnityEngine;

public class BoostButtonController : MonoBehaviour
{
    public UICheckbox checkbox;
    public GameObject[] colorControlledWidgets;
    public GameObject[] alphaToggleTrueWidgets;
    public GameObject[] alphaToggleFalseWidgets;
    public Color32 trueColor = Color.white;
    public Color32 falseColor = Color.gray;
    public float tweenTime = 0.25f;
    /// <summary>
    /// Set before the forced uncheck, so the OnActivate call that follows it is ignored once. That
    /// call then neither tweens nor releases a token.
    /// </summary>
    private bool forceUnchecked = false;

    public bool state { get; private set; }

    private void OnActivate(bool state)
    {
        if (forceUnchecked)
        {
            forceUnchecked = false;
            return;
        }

        if (state)
        {
            if (TokenManager.instance.BookToken())
            {
                foreach (GameObject widget in colorControlledWidgets)
                {
                    TweenColor.Begin(widget, tweenTime, trueColor);
                }
                foreach (GameObject widget in alphaToggleFalseWidgets)
                {
                    TweenAlpha.Begin(widget, tweenTime, 0f);
                }
                foreach (GameObject widget in alphaToggleTrueWidgets)
                {
                    TweenAlpha.Begin(widget, tweenTime, 1f);
                }

                this.state = state;
            }
            else
            {
                forceUnchecked = true;
                this.checkbox.isChecked = false;
            }
        }
        else
        {
            foreach (GameObject widget in colorControlledWidgets)
            {
                TweenColor.Begin(widget, tweenTime, falseColor);
            }
            foreach (GameObject widget in alphaToggleFalseWidgets)
            {
                TweenAlpha.Begin(widget, tweenTime, 1f);
            }
            foreach (GameObject widget in alphaToggleTrueWidgets)
            {
                TweenAlpha.Begin(widget, tweenTime, 0f);
            }
            TokenManager.instance.Release1Booked();
            this.state = state;
        }
    }
}
