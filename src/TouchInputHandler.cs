/*
 * Turns UI press and drag callbacks into swipe events and a continuous touch-position event. Each
 * touch ID up to maxTouches has a TouchInfo slot that records whether it is down and where the
 * press began. A drag fires a swipe once its distance from the press point passes a fraction of
 * the screen height, and the listeners' return values decide whether that press can swipe again.
 * While any slot is down, the latest touch position is centred on the screen, scaled and sent each
 * FixedUpdate or each Update.
 */
using UnityEngine;

public enum SwipeDirection
{
	Left,
	Right,
	Up,
	Down
}

public class TouchInfo
{
	public bool isTouching;
	public Vector2 touchPosition = Vector2.zero;
	/// <summary>
	/// Starts true so that no swipe fires before a press; a press sets it false, a release sets it
	/// true, and swipe listeners overwrite it.
	/// </summary>
	public bool swipeUsed = true;
}

public class TouchInputHandler : MonoBehaviour
{
	/// <summary>
	/// A handler's result is stored in swipeUsed: true ends swiping for the rest of the press,
	/// false lets later drags past the threshold fire again.
	/// </summary>
	public delegate bool ApproxSwipeInputHandler( SwipeDirection swipeDirection );
	public delegate bool ExactSwipeInputHandler( Vector2 swipeDirection );
	public static event ApproxSwipeInputHandler onApproxSwipe;
	public static event ExactSwipeInputHandler onExactSwipe;
	
	public delegate void PositionInputHandler( Vector2 touchPosition );
	public static event PositionInputHandler onTouch;
	
	public float releaseThreshold = 0.05f;
	public int maxTouches = 4;
	public bool isGenericEventHandler = false;
	public bool updateTouchInFixedUpdate = true;
	public float screenSizeModifier = 0.018f;
	
	/// <summary>
	/// When set, this object's press and drag events are routed to the handlers below.
	/// </summary>
	public GameObject optionalJallaRixBottleEventHandler;
	
	private TouchInfo[] touches;

	private Vector2 targetPosition = Vector2.zero;
    
    void Awake()
    {
    	if( isGenericEventHandler )
    	{
    		// Makes this object the UICamera generic event handler, so its OnPress and OnDrag
    		// methods receive UI input.
    		UICamera.genericEventHandler = gameObject;
    	}
    	
    	if( optionalJallaRixBottleEventHandler != null )
    	{
    		UIEventListener.Get( optionalJallaRixBottleEventHandler ).onPress	+= OnPress;
    		UIEventListener.Get( optionalJallaRixBottleEventHandler ).onDrag	+= OnDrag;
    	}
    	
		// The slot count is fixed here; touch IDs of maxTouches or more are ignored by the
		// handlers.
		touches = new TouchInfo[ maxTouches ];
		
		for( int i = 0; i < maxTouches; i++ )
		{
			touches[i] = new TouchInfo();
		}
    }
	
	void OnDestroy()
	{
		if( optionalJallaRixBottleEventHandler != null )
		{
    		UIEventListener.Get( optionalJallaRixBottleEventHandler ).onPress	-= OnPress;
    		UIEventListener.Get( optionalJallaRixBottleEventHandler ).onDrag	-= OnDrag;
    	}
	}
	
	void OnPress( bool isDown )
	{
		// IDs above the last slot are dropped, and negative IDs all share slot 0.
		if( UICamera.currentTouchID > maxTouches - 1 )
		{
			return;
		}
		
		TouchInfo currentTouch = touches[ UICamera.currentTouchID < 0 ? 0 : UICamera.currentTouchID ];
			
		currentTouch.isTouching = isDown;
		// A press arms the swipe and a release disarms it.
		currentTouch.swipeUsed = !isDown;
		
		if( isDown )
		{
			// targetPosition is shared by all slots, so the most recent press or drag of any touch
			// wins.
			targetPosition = UICamera.currentTouch.pos;
			
			currentTouch.touchPosition = UICamera.currentTouch.pos;
		}
	}
	
	void OnPress( GameObject delegateHandler, bool isDown )
	{
		OnPress( isDown );
	}
	
	void OnDrag( Vector2 delta )
	{
		if( UICamera.currentTouchID > maxTouches - 1 )
		{
			return;
		}
		
		TouchInfo currentTouch = touches[ UICamera.currentTouchID < 0 ? 0 : UICamera.currentTouchID ];
		
		targetPosition = UICamera.currentTouch.pos;
		
		if( !currentTouch.swipeUsed )
		{
			// The threshold scales with screen height: 0.05 on a 1080-pixel screen needs more than
			// 54 pixels from the press point.
			if( ( currentTouch.touchPosition - UICamera.currentTouch.pos ).magnitude > releaseThreshold * Screen.height )
			{
				// The direction is measured from the press point, not from the previous drag
				// position.
				HandleSwipeDirection( UICamera.currentTouch.pos - currentTouch.touchPosition, currentTouch );
			}
		}
	}
	
	void OnDrag( GameObject originalObject, Vector2 delta )
	{
		OnDrag( delta );
	}
	
	void HandleSwipeDirection( Vector2 delta, TouchInfo currentTouch )
	{
		// Both listeners can run; when approx listeners exist, their result overwrites the exact
		// one, and for a multicast event only the last handler's return value is kept.
		if( onExactSwipe != null )
		{
			currentTouch.swipeUsed = onExactSwipe( delta );
		}
		
		if( onApproxSwipe != null )
		{
			// Ties go to the vertical axis; for example a delta of (30, -40) counts as Down.
			if( Mathf.Abs( delta.x ) > Mathf.Abs( delta.y ) )
			{
				if( delta.x > 0.0f )
				{
					currentTouch.swipeUsed = onApproxSwipe( SwipeDirection.Right );
				}
				else
				{
					currentTouch.swipeUsed = onApproxSwipe( SwipeDirection.Left );
				}
			}
			else
			{
				if( delta.y > 0.0f )
				{
					currentTouch.swipeUsed = onApproxSwipe( SwipeDirection.Up );
				}
				else
				{
					currentTouch.swipeUsed = onApproxSwipe( SwipeDirection.Down );
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		if( updateTouchInFixedUpdate && IsTouching() )
		{
			// With a 1920x1080 screen and 0.018, the screen becomes 34.56x19.44, so a touch at the
			// centre (960, 540) maps to (0, 0) and the top-right corner maps to (17.28, 9.72).
			Vector2 modifiedTouchPosition = targetPosition * screenSizeModifier;
			Vector2 modifiedScreenSize = new Vector2( Screen.width, Screen.height ) * screenSizeModifier;

			modifiedTouchPosition -= modifiedScreenSize * 0.5f;
			
			if( onTouch != null )
			{
				onTouch( modifiedTouchPosition );
			}
		}
	}
	
	void Update()
	{
		// Exactly one of FixedUpdate and Update sends positions, depending on
		// updateTouchInFixedUpdate.
		if( !updateTouchInFixedUpdate && IsTouching() )
		{
			Vector2 modifiedTouchPosition = targetPosition * screenSizeModifier;
			Vector2 modifiedScreenSize = new Vector2( Screen.width, Screen.height ) * screenSizeModifier;

			modifiedTouchPosition -= modifiedScreenSize * 0.5f;
			
			if( onTouch != null )
			{
				onTouch( modifiedTouchPosition );
			}
		}
	}
	
	/// <summary>
	/// True if any slot is down, so one held touch keeps positions being sent.
	/// </summary>
	bool IsTouching()
	{
		foreach( TouchInfo info in touches )
		{
			if( info.isTouching )
			{
				return true;
			}
		}
		
		return false;
	}
}
