/*
 * Hides its GameObject at Start when the main menu is in offline mode.
 */
using UnityEngine;

public class DeactivateInOfflineMode : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		if (MainMenuManager.instance.offlineMode)
		{
			this.gameObject.SetActive(false);
		}
	}
}
