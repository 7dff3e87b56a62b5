// Stand-in for the NGUI user interface library: the event camera, event listener, checkbox, slider, grid and draggable panel.
using UnityEngine;

/// <summary>NGUI's event camera. Its hit test is the example's part (the example's steps name the
/// touched object); it keeps the current touch and hands each event on, with a copy to the generic
/// event handler, as NGUI does.</summary>
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The touch that the event being sent belongs to.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	/// <summary>The finger of that touch (the mouse buttons are negative).</summary>
	public static int currentTouchID = -1;
	/// <summary>Gets a copy of every event sent.</summary>
	public static GameObject genericEventHandler;

	/// <summary>Sends the event (OnPress, OnDrag, OnClick …) to the object and to the generic event handler.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Turns the events an object receives into delegate calls, for scripts elsewhere.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	/// <summary>The listener of the object, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>A toggle: a click flips it. Each change is sent as functionName(bool) to the event receiver
/// (its own object when none is set), also the state it takes at Start.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			return;
		}
		if (mChecked == state) return;
		mChecked = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>A slider; its value stays between 0 and 1.</summary>
public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01(value); }
	}
}

/// <summary>Lays its children out in cells, row by row (or column by column).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells in a row (a column when vertical); 0 puts all in one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>Places the children in the cells now, in their order under the grid.</summary>
	public void Reposition()
	{
		int x = 0;
		int y = 0;
		foreach (Transform t in transform)
		{
			if (hideInactive && !t.gameObject.activeSelf) continue;
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>A scrolling panel: dragging moves it along the scale axes; ResetPosition takes it back to its start.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>How much of a drag moves the panel on each axis (0,1,0 scrolls vertically).</summary>
	public Vector3 scale = new Vector3(0f, 1f, 0f);

	Vector3 mStartPosition;
	bool mStartKept;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mStartKept = true;
	}

	public void Drag(Vector2 delta)
	{
		transform.localPosition += Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
	}

	/// <summary>A panel that has not woken yet has not moved, so it stays where it is.</summary>
	public void ResetPosition()
	{
		if (mStartKept) transform.localPosition = mStartPosition;
	}
}

/// <summary>Lets a drag on its object scroll the draggable panel, while it is enabled.</summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
	}
}
