using UnityEngine;

/// <summary>
/// Holds the current area's global tint and hands it to every shader as a global colour. Awake
/// stores this in the static instance.
/// </summary>
public class GlobalColorManager : MonoBehaviour {
	public static GlobalColorManager instance;

	public string globalColorName = "_GlobalColor";

	Color color = Color.white;

	void Awake() {
		instance = this;
	}

	public void SetColor(Color newColor) {
		color = newColor;
		Shader.SetGlobalColor(globalColorName, color);
	}

	public Color GetColor() {
		return color;
	}
}
