using UnityEngine;

/// <summary>
/// The game scenes' controls: the tilt of the device and three on-screen buttons. The buttons'
/// NGUI messages (Button1Down, Button1Up, Button2Click, Button3Down, Button3Up) are raised as the
/// static events. The tilt is the accelerometer reading measured from a reference attitude: its
/// x gives the horizontal input and its y the vertical one, each reaching ±1 at a reading of
/// ±tiltRange g.
/// </summary>
public class InputManager : MonoBehaviour
{
	public delegate void ButtonHandler();
	
	public static event ButtonHandler onButton1Down;
	public static event ButtonHandler onButton1Up;
	public static event ButtonHandler onButton2Click;
	public static event ButtonHandler onButton3Down;
	public static event ButtonHandler onButton3Up;
	
	public static InputManager instance;
	
	public float tiltRange = 0.5f;
	/// <summary>
	/// Horizontal input below this is read as 0 by horizontalInput; the rest is rescaled to 0..1.
	/// </summary>
	public float deadzone = 0.1f;
	
	/// <summary>
	/// Turns the reference attitude to lying flat (readings 0,0,-1).
	/// </summary>
	private Quaternion calibration = Quaternion.identity;
	
	public float horizontalInputNoDeadzone
	{
		get { return Mathf.Clamp( CalibratedAcceleration().x / tiltRange, -1f, 1f ); }
	}
	
	public float verticalInputNoDeadzone
	{
		get { return Mathf.Clamp( CalibratedAcceleration().y / tiltRange, -1f, 1f ); }
	}
	
	public float horizontalInput
	{
		get
		{
			float input = horizontalInputNoDeadzone;
			if( Mathf.Abs( input ) <= deadzone )
			{
				return 0f;
			}
			return Mathf.Sign( input ) * ( Mathf.Abs( input ) - deadzone ) / ( 1f - deadzone );
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		if( instance == this )
		{
			instance = null;
		}
	}
	
	/// <summary>
	/// The attitude whose screen faces reference counts as level, in the accelerometer's axes:
	/// Vector3.forward is lying flat, face up.
	/// </summary>
	public void SetReference( Vector3 reference )
	{
		calibration = Quaternion.FromToRotation( reference, Vector3.forward );
	}
	
	/// <summary>
	/// The way the device is held now counts as level.
	/// </summary>
	public void ResetReference()
	{
		SetReference( -Input.acceleration );
	}
	
	private Vector3 CalibratedAcceleration()
	{
		return calibration * Input.acceleration;
	}
	
	void Button1Down()
	{
		if( onButton1Down != null )
		{
			onButton1Down();
		}
	}
	
	void Button1Up()
	{
		if( onButton1Up != null )
		{
			onButton1Up();
		}
	}
	
	void Button2Click()
	{
		if( onButton2Click != null )
		{
			onButton2Click();
		}
	}
	
	void Button3Down()
	{
		if( onButton3Down != null )
		{
			onButton3Down();
		}
	}
	
	void Button3Up()
	{
		if( onButton3Up != null )
		{
			onButton3Up();
		}
	}
}
