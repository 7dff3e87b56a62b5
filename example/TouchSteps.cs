using System;
using System.Globalization;
using UnityEngine;

/// <summary>The example's touch steps. One finger touches the screen (1280 x 720, origin bottom left):
/// the engine's input holds it as the mouse, and NGUI's UICamera sends the events that its hit test
/// would send: to the named object (press, release, drag), or only to its generic event handler
/// when the touch hits no widget (swipe, touch).</summary>
static class TouchSteps
{
	static readonly Vector2 centre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	/// <summary>How far a swipe moves, over how many frames.</summary>
	const float swipeLength = 200f;
	const int swipeFrames = 4;

	/// <summary>press:NAME[:X,Y] puts the finger down on the object, at X,Y or at the screen's centre.</summary>
	[Step("press")]
	static void Press(string arg)
	{
		string[] parts = arg.Split(new[] { ':' }, 2);
		Down(SceneKit.Find(parts[0]), parts.Length > 1 ? Point(parts[1]) : centre);
		Engine.Step();
	}

	/// <summary>release:NAME lifts the finger off the object.</summary>
	[Step("release")]
	static void Release(string arg)
	{
		Up(SceneKit.Find(arg));
		Engine.Step();
	}

	/// <summary>drag:NAME:DX,DY moves the pressed finger by DX,DY pixels over the object.</summary>
	[Step("drag")]
	static void Drag(string arg)
	{
		string[] parts = arg.Split(new[] { ':' }, 2);
		Move(SceneKit.Find(parts[0]), Point(parts[1]));
		Engine.Step();
	}

	/// <summary>swipe:left|right|up|down puts the finger down at the screen's centre, moves it 200 pixels
	/// that way over four frames and lifts it.</summary>
	[Step("swipe")]
	static void Swipe(string arg)
	{
		Vector2 direction;
		switch (arg.ToLowerInvariant())
		{
			case "left": direction = new Vector2(-1f, 0f); break;
			case "right": direction = new Vector2(1f, 0f); break;
			case "up": direction = new Vector2(0f, 1f); break;
			case "down": direction = new Vector2(0f, -1f); break;
			default: throw new ArgumentException("swipe: left, right, up or down, not " + arg);
		}
		Down(null, centre);
		Engine.Step();
		for (int i = 0; i < swipeFrames; i++)
		{
			Move(null, direction * (swipeLength / swipeFrames));
			Engine.Step();
		}
		Up(null);
		Engine.Step();
	}

	/// <summary>touch:X,Y:SECONDS holds the finger down at X,Y for that many seconds, then lifts it.</summary>
	[Step("touch")]
	static void Touch(string arg)
	{
		string[] parts = arg.Split(':');
		Down(null, Point(parts[0]));
		Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
		Up(null);
		Engine.Step();
	}

	static void Down(GameObject go, Vector2 position)
	{
		UICamera.currentTouchID = 0;
		UICamera.currentTouch.pos = position;
		Input.SetMouse(position, true);
		UICamera.Notify(go, "OnPress", true);
	}

	static void Move(GameObject go, Vector2 delta)
	{
		UICamera.currentTouchID = 0;
		UICamera.currentTouch.pos += delta;
		Input.SetMouse(UICamera.currentTouch.pos, true);
		UICamera.Notify(go, "OnDrag", delta);
	}

	static void Up(GameObject go)
	{
		UICamera.currentTouchID = 0;
		Input.SetMouse(UICamera.currentTouch.pos, false);
		UICamera.Notify(go, "OnPress", false);
	}

	static Vector2 Point(string text)
	{
		string[] v = text.Split(',');
		return new Vector2(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture));
	}
}
