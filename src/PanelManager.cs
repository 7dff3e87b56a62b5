using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one named panel at a time and is reached through the static instance set in Awake. A
/// panel is a group of PanelTransitionContainers; a container that both the old and the new panel
/// hold stays shown. An empty name shows no panel. Transitions are counted in real time, so panels
/// still change while a game is paused with Time.timeScale 0.
/// </summary>
public class PanelManager : MonoBehaviour
{
	public PanelInfo[] panels;

	private Dictionary<string, PanelInfo> panelDictionary;

	public string currentPanel { get; private set; }

	public static PanelManager instance;

	private void Awake()
	{
		instance = this;
		currentPanel = string.Empty;
		panelDictionary = new Dictionary<string, PanelInfo>();
		foreach(PanelInfo panel in panels)
		{
			// Dictionary.Add throws on a duplicate name.
			panelDictionary.Add(panel.name, panel);
			foreach(PanelTransitionContainer container in panel.containers)
			{
				container.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hides the current panel and shows the named one, both at once. The returned Coroutine ends
	/// when the longer of the two transitions is done; an unknown name returns null and changes
	/// nothing.
	/// </summary>
	public Coroutine ActivatePanel(string panelName)
	{
		if(!IsKnown(panelName))
		{
			return null;
		}
		return FrameRateIndependentWait.FPSIndependentWaitForSeconds(ChangePanel(panelName, false), this);
	}

	/// <summary>
	/// Hides the current panel and shows the named one without their transitions.
	/// </summary>
	public void ActivatePanelImmediately(string panelName)
	{
		if(IsKnown(panelName))
		{
			ChangePanel(panelName, true);
		}
	}

	private bool IsKnown(string panelName)
	{
		if(panelName == string.Empty || panelDictionary.ContainsKey(panelName))
		{
			return true;
		}
		Debug.LogWarning("PANEL MISSING FROM MANAGER: " + panelName);
		return false;
	}

	private PanelTransitionContainer[] Containers(string panelName)
	{
		return panelName == string.Empty ? new PanelTransitionContainer[0] : panelDictionary[panelName].containers;
	}

	/// <summary>
	/// Returns the length of the longer transition, 0 when immediately.
	/// </summary>
	private float ChangePanel(string panelName, bool immediately)
	{
		PanelTransitionContainer[] lastContainers = Containers(currentPanel);
		PanelTransitionContainer[] nextContainers = Containers(panelName);
		currentPanel = panelName;

		float length = 0f;
		foreach(PanelTransitionContainer container in lastContainers)
		{
			if(Array.IndexOf(nextContainers, container) < 0)
			{
				if(immediately)
				{
					container.gameObject.SetActive(false);
				}
				else
				{
					length = Mathf.Max(length, container.TransitionOut());
				}
			}
		}
		foreach(PanelTransitionContainer container in nextContainers)
		{
			if(Array.IndexOf(lastContainers, container) < 0)
			{
				if(immediately)
				{
					container.ShowImmediately();
				}
				else
				{
					length = Mathf.Max(length, container.TransitionIn());
				}
			}
		}
		return length;
	}

	[Serializable]
	public class PanelInfo
	{
		/// <summary>
		/// The name callers pass to ActivatePanel.
		/// </summary>
		public string name;
		public PanelTransitionContainer[] containers;
	}
}
