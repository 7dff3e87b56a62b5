using UnityEngine;

/// <summary>
/// The Loading scene's script: loads the level that LoadingInfo.levelToLoad names.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	private void Start()
	{
		Application.LoadLevel(LoadingInfo.levelToLoad);
	}
}
