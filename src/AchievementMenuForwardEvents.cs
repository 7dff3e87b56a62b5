/*
 * Decides, on the first drag movement past a threshold, whether a touch on the achievements menu
 * is a horizontal swipe or a vertical scroll, turning off the drag panel for a swipe or the swipe
 * handler for a scroll. Both thresholds are fractions of screen height, and each press re-enables
 * the drag panel and starts a new decision.
 */
using UnityEngine;

public class AchievementMenuForwardEvents : MonoBehaviour
{
	public UIDragPanelContents dragPanelBehaviour;
	public AchievementsMenuSwipeHandler swipeBehaviour;

	public float horizontalThreshold = 0.1f;
	public float verticalThreshold = 0.1f;

	Vector2 touchPosition;
	bool touchDefined;

	void OnPress(bool down)
	{
		if (down)
		{
			touchPosition = UICamera.currentTouch.pos;
			touchDefined = false;
		}
		dragPanelBehaviour.enabled = true;
	}

	void OnDrag(Vector2 delta)
	{
		if (!touchDefined)
		{
			if (Mathf.Abs(touchPosition.x - UICamera.currentTouch.pos.x) > horizontalThreshold * Screen.height)
			{
				dragPanelBehaviour.enabled = false;
				touchDefined = true;
			}
			else if (Mathf.Abs(touchPosition.y - UICamera.currentTouch.pos.y) > verticalThreshold * Screen.height)
			{
				swipeBehaviour.SetCanSwipe(false);
				touchDefined = true;
			}
		}
	}
}
