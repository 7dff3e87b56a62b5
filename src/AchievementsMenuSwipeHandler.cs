/*
 * Slides menuRoot sideways between pages when the user swipes, and builds one page indicator per
 * page. Offline mode uses offlinePageCount in place of pageCount. OnPress stores where the touch
 * began, and OnDrag keeps dragVector as the horizontal distance from that point. LateUpdate reads
 * dragVector each frame. It changes page once the drag passes the larger threshold, follows the
 * finger past the smaller one, and eases the root toward the current page either way.
 */
using UnityEngine;

public class AchievementsMenuSwipeHandler : MonoBehaviour
{

	public Transform menuRoot;
	/// <summary>
	/// Both thresholds are fractions of Screen.height. At a height of 768, 0.05 is 38.4 pixels and
	/// 0.1 is 76.8 pixels.
	/// </summary>
	public float minThreshold = 0.05f;
	public float maxThreshold = 0.1f;
	public int pageCount = 2;
	public int offlinePageCount = 1;
	public float pageSize = 1024f;
	public float pageIndicatorSpacing = 16f;
	public PageIndicator pageIndicatorPrefab;
	public Transform pageIndicatorRoot;

	/// <summary>
	/// Unity calls the first OnEnable before Start, while panels is still null, so that first call
	/// only sets this flag.
	/// </summary>
	private bool initialized = false;
	private UIDraggablePanel[] panels;
	private int currentPage = 0;
	private Vector2 touchPosition;
	private float dragVector = 0;
	private bool canSwipe = false;
	private PageIndicator[] pageIndicators;

	private void Start()
	{
		panels = menuRoot.GetComponentsInChildren<UIDraggablePanel>(true);

		BetterList<PageIndicator> _indicators = new BetterList<PageIndicator>();

		for(int i = 0; i < (MainMenuManager.instance.offlineMode ? offlinePageCount : pageCount); i++)
		{
			PageIndicator pageIndicator = ((GameObject)Instantiate(pageIndicatorPrefab.gameObject)).GetComponent<PageIndicator>();
			pageIndicator.transform.parent = pageIndicatorRoot;
			pageIndicator.transform.localScale = Vector3.one;
			// The indicators are centred on pageIndicatorRoot. With 2 pages and spacing 16, page 0
			// sits at 0 - 16 + 8 = -8 and page 1 at 16 - 16 + 8 = 8.
			pageIndicator.transform.localPosition = Vector3.right * i * pageIndicatorSpacing - Vector3.right * (MainMenuManager.instance.offlineMode ? offlinePageCount : pageCount) * pageIndicatorSpacing * 0.5f + Vector3.right * pageIndicatorSpacing * 0.5f;
			pageIndicator.Initialize(this, i);
			_indicators.Add(pageIndicator);
		}

		pageIndicators = _indicators.ToArray();
	}

	private void OnEnable()
	{
		if(!initialized)
		{
			initialized = true;
			return;
		}

		foreach(UIDraggablePanel panel in panels)
		{
			panel.ResetPosition();
		}

		currentPage = 0;
		menuRoot.localPosition = Vector3.zero;
		canSwipe = false;
		SetPageIndicator();
	}

	private void OnPress(bool down)
	{
		if(down)
		{
			touchPosition = UICamera.currentTouch.pos;
		}
		// On release this only refreshes dragVector. canSwipe becomes false, so the value has no
		// further effect.
		dragVector = UICamera.currentTouch.pos.x - touchPosition.x;

		canSwipe = down;
	}

	private void OnDrag(Vector2 delta)
	{
		dragVector = UICamera.currentTouch.pos.x - touchPosition.x;
	}
	
	private void LateUpdate()
	{
		float goalPosition = 0;

		if(canSwipe)
		{
			if(Mathf.Abs(dragVector) > maxThreshold * Screen.height)
			{
				// A rightward drag (positive) goes to the previous page and a leftward drag to the
				// next. The result is then clamped to the valid page range.
				currentPage -= dragVector > 0 ? 1 : -1;
				if(currentPage < 0)
				{
					currentPage = 0;
				}
				if(currentPage >= (MainMenuManager.instance.offlineMode ? offlinePageCount : pageCount))
				{
					currentPage = (MainMenuManager.instance.offlineMode ? offlinePageCount : pageCount) - 1;
				}

				// Clearing canSwipe limits a single press to one page change.
				canSwipe = false;
				SetPageIndicator();
			}
			else if(Mathf.Abs(dragVector) > minThreshold * Screen.height)
			{
				goalPosition += dragVector;
			}
		}

		// The target is -currentPage * pageSize plus any live drag offset. On page 1 with pageSize
		// 1024 it is -1024. The lerp factor deltaTime * 6 closes part of the gap each frame.
		menuRoot.localPosition = Vector3.right * Mathf.Lerp(menuRoot.localPosition.x, -currentPage * pageSize + goalPosition, Time.deltaTime * 6);
	}

	public void SetCanSwipe(bool state)
	{
		canSwipe = state;
	}

	/// <summary>
	/// The page is not clamped here, and the indicators are only refreshed.
	/// </summary>
	public void SetPage(int page)
	{
		currentPage = page;

		SetPageIndicator();
	}

	private void SetPageIndicator()
	{
		for(int i = 0; i < pageIndicators.Length; i++)
		{
			if(i == currentPage)
			{
				pageIndicators[i].Check();
			}
			else
			{
				pageIndicators[i].Uncheck();
			}
		}
	}

}
