/*
 * Keeps InfoScreens keyed by GameObject name and shows at most one at a time. A show first hides
 * the current screen and waits for that to finish before showing the new one. While a transition
 * runs, nonInteractable makes every show or hide request return null. Unknown names log a warning
 * and return null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class InfoScreenManager : MonoBehaviour
{
	[SerializeField] private InfoScreen[] screens;
	private Dictionary<string, InfoScreen> screensDictionary;
	private string currentScreen = string.Empty;
	private bool nonInteractable = false;

	private void Awake()
	{
		screensDictionary = new Dictionary<string, InfoScreen>();
		foreach(InfoScreen screen in screens)
		{
			// Dictionary.Add throws on a duplicate key, so two screens with the same name fail
			// here.
			screensDictionary.Add(screen.name, screen);
		}
	}

	private void OnEnable()
	{
		// Every enable starts with all screens hidden, none current and no transition running (a
		// disable stops the one that ran).
		currentScreen = string.Empty;
		nonInteractable = false;
		foreach(InfoScreen screen in screens)
		{
			screen.DeactivateImmediately();
		}
	}

	public Coroutine ShowScreen(string screen)
	{
		// Asking for the screen already shown does nothing. A caller that yields on the null
		// result simply waits one frame.
		if(nonInteractable || screen == currentScreen)
		{
			return null;
		}
		if(screensDictionary.ContainsKey(screen))
		{
			return StartCoroutine(ShowScreenRoutine(screen));
		}
		else
		{
			Debug.LogWarning("SCREEN MISSING FROM MANAGER: " + screen);
			return null;
		}
	}

	private IEnumerator ShowScreenRoutine(string screen)
	{
		nonInteractable = true;
		if(currentScreen != string.Empty)
		{
			yield return screensDictionary[currentScreen].HideScreen(this);
		}
		yield return screensDictionary[screen].ShowScreen(this);
		currentScreen = screen;
		nonInteractable = false;
	}

	public Coroutine HideScreen(string screen)
	{
		if(nonInteractable)
		{
			return null;
		}
		if(screensDictionary.ContainsKey(screen))
		{
			return StartCoroutine(HideScreenRoutine(screen));
		}
		else
		{
			Debug.LogWarning("SCREEN MISSING FROM MANAGER: " + screen);
			return null;
		}
	}

	private IEnumerator HideScreenRoutine(string screen)
	{
		nonInteractable = true;
		yield return screensDictionary[screen].HideScreen(this);
		currentScreen = string.Empty;
		nonInteractable = false;
	}

	public void DoBackFunction()
	{
		// Only switches back to the island menu. The info screens are reset on the next OnEnable.
		MainMenuManager.instance.ShowIslandMenu();
	}
}
