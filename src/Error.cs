/*
 * Logs formatted error messages to Unity's error log with a fixed prefix.
 */
using UnityEngine;
using System;

public static class Error
{
	const string errorPrefix = "ERROR: ";
	
	/// <summary>
	/// Returns check, so the call can guard an if. The message goes through String.Format, so
	/// literal braces must be doubled.
	/// </summary>
	public static bool Display(bool check, string message, params object[] args)
	{
		if(check)
			Debug.LogError(errorPrefix + String.Format(message, args));
		return check;
	}
	
	public static void Display(string message, params object[] args)
	{
		Debug.LogError(errorPrefix + String.Format(message, args));
	}
	
    /// <summary>
    /// Displays a fatal error message.
    /// </summary>
    public static void DisplayFatal(string message, params object[] args)
    {
		Debug.LogError("FATAL ERROR: " + String.Format(message, args));
    }
}
