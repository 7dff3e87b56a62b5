using UnityEngine;

/// <summary>
/// A game's own render settings, applied when the game starts.
/// </summary>
[System.Serializable]
public class RenderValues
{
	public Color fogColor = Color.black;

	public void Apply()
	{
		RenderSettings.fogColor = fogColor;
	}
}
