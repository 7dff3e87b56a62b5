using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	const string Offline = "set:MainMenuManager.MainMenuManager.offlineMode=true";

	/// <summary>A fresh app start: the menu scene's static "initialized" flag is down.</summary>
	static Runner Start(string dataPath = null)
	{
		MainMenuManager.mainMenuInitialized = false;
		return dataPath == null ? new Runner(_ => { }) : new Runner(_ => { }, dataPath);
	}

	static int Count(Runner r, string end) { return r.lines.FindAll(l => l.EndsWith(end)).Count; }

	[Fact]
	public void StartPlaysTheIntroOnceThenShowsTheIslandMenu()
	{
		Runner r = Start();
		r.Run("MainMenu", Offline, "wait:30");
		Assert.Equal(1, Count(r, "panel: Cinematic"));
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenIntro"));

		r.Apply("load:MainMenu");
		r.Apply("wait:5");
		Assert.Equal(1, Count(r, "panel: Cinematic"));
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void SkipIntroWorksOnlyOnceTheIntroWasSeen()
	{
		string data = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));
		Runner first = Start(data);
		first.Run("MainMenu", Offline, "wait:3", "send:MainMenuManager.SkipIntro", "wait:3");
		Assert.Equal("Cinematic", PanelManager.instance.currentPanel);
		first.Apply("wait:10");
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenIntro"));

		Runner second = Start(data);
		second.Run("MainMenu", Offline, "wait:3", "send:MainMenuManager.SkipIntro", "wait:1.5");
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
	}
}
