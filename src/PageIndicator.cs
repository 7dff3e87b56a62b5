/*
 * Marks one page of the achievements swipe view by fading checkedWidget, and jumps the swipe
 * handler to that page when pressed.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour
{
	public UIWidget checkedWidget;
	bool isChecked;
	int index;
	AchievementsMenuSwipeHandler manager;
	/// <summary>
	/// Must be called before any press, since OnPress uses manager and index.
	/// </summary>
	public void Initialize(AchievementsMenuSwipeHandler swipeHandler, int pageIndex)
	{
		manager = swipeHandler;
		index = pageIndex;
	}

	void OnDisable()
	{
		// Drops straight to unchecked with no fade, so the indicator starts hidden when it is
		// enabled again.
		isChecked = false;
		checkedWidget.alpha = 0f;
	}

	public void Check()
	{
		// The guard avoids restarting a fade that is already headed the same way.
		if(isChecked)
		{
			return;
		}
		TweenAlpha.Begin(checkedWidget.gameObject, .25f, 1f);
		isChecked = true;
	}

	public void Uncheck()
	{
		if(!isChecked)
		{
			return;
		}
		TweenAlpha.Begin(checkedWidget.gameObject, .25f, 0f);
		isChecked = false;
	}

	void OnPress(bool down)
	{
		if(down)
		{
			manager.SetPage(index);
		}
	}
}
