/*
 * Fills one achievement row with its title and message, and fades every widget under widgetsRoot
 * in from transparent. The fade ends in lockedColor or unlockedColor, depending on progress.
 * FadeOutColor tweens the same widgets' alpha to 0, and the id is kept for GetAchievementID.
 */
using UnityEngine;

public class MainMenuAchievementInfo : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel achievementLabel;
	public Transform widgetsRoot;
	public Color unlockedColor = Color.white;
	public Color lockedColor = Color.gray;
	public float lerpTime = 0.5f;

	private UIWidget[] widgets;
	private string achievementID;
	private UIWidget[] progressBarWidgets;

	private void Awake()
	{
		widgets = widgetsRoot.GetComponentsInChildren<UIWidget>(true);
	}

	public void Initialize(string title, string message, string sprite, float progress, string id)
	{
		achievementLabel.text = message;
		titleLabel.text = title;
		// Progress below 1 counts as locked: 0.99 is locked and 1 is unlocked.
		if(progress < 1)
		{
			FadeInColor(lockedColor, true);
		}
		else
		{
			FadeInColor(unlockedColor, false);
		}
		achievementID = id;
	}

	public void FadeInColor(Color color, bool fadeProgressBar)
	{
		Color zeroColor = color;
		zeroColor.a = 0;

		foreach(UIWidget widget in widgets)
		{
			// Alpha is zeroed first, so each tween starts transparent in the target hue.
			widget.color = zeroColor;
			TweenColor.Begin(widget.gameObject, lerpTime, color);
		}
	}

	public void FadeOutColor()
	{
		foreach(UIWidget widget in widgets)
		{
			TweenAlpha.Begin(widget.gameObject, lerpTime, 0);
		}
	}

	public string GetAchievementID()
	{
		return achievementID;
	}
}
