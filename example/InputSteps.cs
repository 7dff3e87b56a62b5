using System;
using System.Globalization;
using UnityEngine;

/// <summary>The example's input steps: the keyboard and the accelerometer.</summary>
static class InputSteps
{
	/// <summary>key:NAME[:SECONDS] holds the key (a KeyCode name) for one frame, or for that many seconds, then lets it go.</summary>
	[Step("key")]
	static void Key(string arg)
	{
		string[] parts = arg.Split(':');
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[0], true);
		Input.SetKey(key, true);
		if (parts.Length > 1) Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); else Engine.Step();
		Input.SetKey(key, false);
		Engine.Step();
	}

	/// <summary>tilt:X,Y,Z sets the accelerometer's reading (in g; lying flat is 0,0,-1), which stays until the next tilt.</summary>
	[Step("tilt")]
	static void Tilt(string arg)
	{
		string[] v = arg.Split(',');
		Input.acceleration = new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
	}
}
