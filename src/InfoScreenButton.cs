/*
 * On click, asks the manager to show the screen named by infoScreen.
 */
using UnityEngine;

public class InfoScreenButton : MonoBehaviour
{
	[SerializeField] private InfoScreenManager manager;
	[SerializeField] private string infoScreen;

	private void OnClick()
	{
		manager.ShowScreen(infoScreen);
	}
}
