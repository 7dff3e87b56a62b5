using System;
using UnityEngine;

/// <summary>
/// Small helpers with no better home.
/// </summary>
public static class Misc
{
	/// <summary>
	/// Calls action on every child of root, and on their children in turn, depth first. The root
	/// itself is not passed.
	/// </summary>
	public static void ExecuteRecursiveOnChildren(Transform root, Action<Transform> action)
	{
		foreach(Transform child in root)
		{
			action(child);
			ExecuteRecursiveOnChildren(child, action);
		}
	}

	/// <summary>
	/// Ordinal comparison: true when both strings hold the same characters.
	/// </summary>
	public static bool CompareString(string a, string b)
	{
		return string.CompareOrdinal(a, b) == 0;
	}
}
