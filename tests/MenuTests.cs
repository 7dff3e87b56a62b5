using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the main menu scene through a Runner with "wait:", "send:", "click:", "load:"
/// and similar steps, then checks the current panel, the logged lines and PlayerPrefs.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// A "set:" step that switches the menu to offline mode. Tests that check the update check or
	/// downloads leave it out.
	/// </summary>
	const string Offline = "set:MainMenuManager.MainMenuManager.offlineMode=true";

	/// <summary>A fresh app start: the menu scene's static "initialized" flag is down.</summary>
	static Runner Start(string dataPath = null)
	{
		// The flag is static, so it outlives one Runner. Without lowering it here, a test would
		// start as if an earlier test's intro had already played.
		MainMenuManager.mainMenuInitialized = false;
		// Two Runners given the same data path share saved prefs. The skip-intro test relies on
		// this to see HasSeenIntro from its first start.
		return dataPath == null ? new Runner(_ => { }) : new Runner(_ => { }, dataPath);
	}

	/// <summary>
	/// Matches on the end of the line, so whatever the runner writes before the message does not
	/// matter.
	/// </summary>
	static int Count(Runner r, string end) { return r.lines.FindAll(l => l.EndsWith(end)).Count; }

	[Fact]
	public void StartPlaysTheIntroOnceThenShowsTheIslandMenu()
	{
		Runner r = Start();
		r.Run("MainMenu", Offline, "wait:10");
		// Ten seconds in, the intro music is still playing on one of the music handler's sources.
		Assert.Contains(SceneKit.Find("MusicHandler").GetComponents<AudioSource>(), s => s.isPlaying && s.clip == MainMenuManager.instance.introMusic);
		r.Apply("wait:20");
		Assert.Equal(1, Count(r, "panel: Cinematic"));
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		// The intro sets HasSeenIntro to 1 when it ends.
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenIntro"));

		// "load:" does not pass through Start, so the static flag stays up and the cinematic count
		// must stay at 1.
		r.Apply("load:MainMenu");
		r.Apply("wait:5");
		Assert.Equal(1, Count(r, "panel: Cinematic"));
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Assert.Equal(0, r.exceptions);
	}

	[Fact]
	public void SkipIntroWorksOnlyOnceTheIntroWasSeen()
	{
		// A new temp folder, so the first start has no saved HasSeenIntro and the second start
		// sees what the first saved.
		string data = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));
		Runner first = Start(data);
		first.Run("MainMenu", Offline, "wait:3", "send:MainMenuManager.SkipIntro", "wait:3");
		// On a first start SkipIntro is ignored and the cinematic keeps playing.
		Assert.Equal("Cinematic", PanelManager.instance.currentPanel);
		first.Apply("wait:10");
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenIntro"));

		Runner second = Start(data);
		second.Run("MainMenu", Offline, "wait:3", "send:MainMenuManager.SkipIntro", "wait:1.5");
		// Once the intro has been seen, the same skip at 3 s reaches the island menu within 1.5 s.
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
	}

	[Fact]
	public void AGameMenuFadesTheIslandButtonsOutAndTheIslandMenuBackIn()
	{
		Runner r = Start();
		r.Run("MainMenu", Offline, "wait:14");
		ButtonFadeController inf = SceneKit.Find("INFButton").GetComponent<ButtonFadeController>();
		Assert.True(inf.buttonCollider.enabled);
		// In offline mode the LBPK button is not shown.
		Assert.False(SceneKit.Find("LBPKButton").activeSelf);

		r.Apply("send:MainMenuManager.ShowInfamousMenu");
		r.Apply("wait:1");
		Assert.Equal("INFGameMenu", PanelManager.instance.currentPanel);
		Assert.False(inf.buttonCollider.enabled);
		// Opening a game menu turns the island button's collider off and fades its first widget to
		// alpha 0.
		Assert.Equal(0f, inf.widgets[0].alpha);

		// The island menu opened and closed again within the fade leaves the button off.
		r.Apply("send:MainMenuManager.ShowIslandMenu");
		// 0.1 s is well inside the one-second fade.
		r.Apply("wait:0.1");
		r.Apply("send:MainMenuManager.ShowInfamousMenu");
		r.Apply("wait:1");
		Assert.False(inf.buttonCollider.enabled);
		Assert.Equal(0f, inf.widgets[0].alpha);

		r.Apply("send:MainMenuManager.ShowIslandMenu");
		r.Apply("wait:1");
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Assert.True(inf.buttonCollider.enabled);
	}

	[Fact]
	public void InfoScreensChangeOneAtATimeAndRefuseUnknownNames()
	{
		Runner r = Start();
		// Both clicks land before the one-second wait. Only the first change is taken, so Credits
		// shows and Help does not.
		r.Run("MainMenu", Offline, "wait:14", "send:MainMenuManager.ShowInfoScreen", "wait:1",
			"click:CreditsButton", "click:HelpButton", "wait:1");
		Assert.True(SceneKit.Find("Credits").activeSelf);
		Assert.False(SceneKit.Find("Help").activeSelf);

		r.Apply("send:InfoScreenManager.ShowScreen:Legal");
		// An unknown screen name is logged and must not block the next change.
		Assert.Contains(r.lines, l => l.EndsWith("SCREEN MISSING FROM MANAGER: Legal"));
		r.Apply("click:HelpButton");
		r.Apply("wait:1");
		Assert.False(SceneKit.Find("Credits").activeSelf);
		Assert.True(SceneKit.Find("Help").activeSelf);

		r.Apply("send:InfoScreenManager.DoBackFunction");
		r.Apply("wait:1");
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Transform options = SceneKit.Find("OptionsPanel").transform;
		// The options panel rests at y -300 and slides to 0 within a second once opened.
		Assert.Equal(-300f, options.localPosition.y);
		r.Apply("click:OptionsButton");
		r.Apply("wait:1");
		Assert.Equal(0f, options.localPosition.y, 3);
		r.Apply("click:SoundButton");
		// The sound button turns off the 3D camera's AudioListener.
		Assert.False(SceneKit.Find("3DCamera").GetComponent<AudioListener>().enabled);
	}

	[Fact]
	public void InfoScreensStillChangeAfterTheMenuWasLeftMidChange()
	{
		Runner r = Start();
		// Back is sent 0.1 s after the Help click, while that change is still running. A later
		// Credits click must still go through.
		r.Run("MainMenu", Offline, "wait:14", "send:MainMenuManager.ShowInfoScreen", "wait:1", "click:CreditsButton", "wait:1",
			"click:HelpButton", "wait:0.1", "send:InfoScreenManager.DoBackFunction", "wait:1",
			"send:MainMenuManager.ShowInfoScreen", "wait:1", "click:CreditsButton", "wait:1");
		Assert.True(SceneKit.Find("Credits").activeSelf);
	}

	[Fact]
	public void PlayGoesThroughLoadingAndBackWithoutTheIntro()
	{
		Runner r = Start();
		// With the Gravity Rush level name set to MainMenu, Play goes to the Loading scene and
		// back to the menu. The intro does not replay there, so the cinematic count stays 1.
		r.Run("MainMenu", Offline, "set:MainMenuManager.MainMenuManager.gravityRushLevelName=MainMenu", "wait:14",
			"send:MainMenuManager.ShowGravityRushMenu", "wait:1", "send:MainMenuManager.PlayGravityRush", "wait:6");
		Assert.Equal("MainMenu", LoadingInfo.levelToLoad);
		int loading = r.lines.FindIndex(l => l.EndsWith("scene: Loading"));
		// Above 0 means something was logged before the Loading scene.
		Assert.True(loading > 0);
		// MainMenu has to be loaded after Loading, so only the log from that line on is searched.
		Assert.Contains(r.lines.GetRange(loading, r.lines.Count - loading), l => l.EndsWith("scene: MainMenu"));
		Assert.Equal(1, Count(r, "panel: Cinematic"));
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
	}

	static bool Active(string name) { return SceneKit.Find(name).activeSelf; }

	[Fact]
	public void TheUpdateCheckSetsTheGameStateAndAFailedOneShowsTheErrorPopUp()
	{
		Runner r = Start();
		// Without Offline the update check runs. After 16 s the locked LBPK button has LoadGame
		// on, no open-menu button and a black character.
		r.Run("MainMenu", "wait:16");
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Assert.True(SceneKit.Find("LBPKButton").GetComponent<LoadGame>().enabled);
		Assert.False(Active("LBPKButtonOpenMenu"));
		Assert.Equal(Color.black, SceneKit.Find("LBPKButtonCharacter").GetComponent<UIWidget>().color);

		r = Start();
		// An update info URL that does not point at update information makes the check fail with
		// the update error pop-up, and the menu stays usable.
		r.Run("MainMenu", "set:MainMenuManager.MainMenuManager.updateInformationDownloadURL=" + UpdateServer.Address + "/LBPK.unity3d", "wait:16");
		Assert.Contains(r.lines, l => l.EndsWith("pop-up: ERROR: MAIN MENU ERROR UPDATE"));
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
	}

	[Fact]
	public void ADownloadRunsOnlyWhenConfirmedAndResetWorksTheStateOutAgain()
	{
		Runner r = Start();
		// Set before the scene starts, so the LBPK button offers the download instead of the
		// locked state.
		PlayerPrefs.SetInt("LBPK_Unlocked", 1);
		string file = Path.Combine(r.dataPath, "LBPK.unity3d");
		// Answering No keeps the bundle file off disk.
		r.Run("MainMenu", "wait:16", "click:LBPKButton", "wait:1", "click:DownloadNoButton", "wait:1");
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
		Assert.False(File.Exists(file));

		r.Apply("click:LBPKButton");
		r.Apply("click:DownloadYesButton");
		r.Apply("wait:1");
		Assert.True(File.Exists(file));
		Assert.True(Active("LBPKButtonOpenMenu"));
		// A downloaded game shows the open-menu button and no longer uses LoadGame.
		Assert.False(SceneKit.Find("LBPKButton").GetComponent<LoadGame>().enabled);

		Predicate<string> load = l => l.Contains("Loading from local");
		int loads = r.lines.FindAll(load).Count;
		r.Apply("click:ResetButton");
		r.Apply("wait:1");
		// Reset reads the bundle from disk once more, which adds exactly one "Loading from local"
		// line, and the game stays downloaded.
		Assert.Equal(loads + 1, r.lines.FindAll(load).Count);
		Assert.True(Active("LBPKButtonOpenMenu"));
	}

	[Fact]
	public void ADeclinedUpdateIsOfferedAgainOnTheNextStart()
	{
		Runner r = Start();
		PlayerPrefs.SetInt("LBPK_Unlocked", 1);
		// The first start downloads the current bundle, so the later starts see V2 as an update.
		r.Run("MainMenu", "wait:16", "click:LBPKButton", "click:DownloadYesButton", "wait:1");
		string v2 = "set:MainMenuManager.MainMenuManager.updateInformationDownloadURL=" + UpdateServer.Address + "/LBPKBundleInfoV2.txt";
		for (int start = 0; start < 2; start++)
		{
			r = Start(r.dataPath);
			r.Run("MainMenu", v2, "wait:16", "click:LBPKButton", "wait:1");
			// Both later starts offer the update again, so declining it is never saved.
			Assert.Equal("DownloadConfirmation", PanelManager.instance.currentPanel);
			r.Apply("click:DownloadNoButton");
			r.Apply("wait:1");
			Assert.False(Active("LBPKButtonOpenMenu"));
		}
	}

	[Fact]
	public void ScanningTheImageUnlocksTheLockedGameButLosingItEarlyDoesNot()
	{
		Runner r = Start();
		r.Run("MainMenu", "wait:16", "click:LBPKButton", "wait:1", "send:MainMenuManager.ShowAR", "wait:2",
			"scan:LBPKUnlockFR", "wait:2", "scan:none", "wait:3");
		Assert.Equal("AR", PanelManager.instance.currentPanel);
		// Losing a target early must not unlock the game.
		Assert.Equal(0, PlayerPrefs.GetInt("LBPK_Unlocked"));

		r.Apply("scan:LBPKUnlock");
		// Held for 3.5 s, the LBPK target unlocks the game.
		r.Apply("wait:3.5");
		Assert.Equal("ARUnlockSuccess", PanelManager.instance.currentPanel);
		Assert.Equal(1, PlayerPrefs.GetInt("LBPK_Unlocked"));
		// The LBPK character turns from black to white once the game is unlocked.
		Assert.Equal(Color.white, SceneKit.Find("LBPKButtonCharacter").GetComponent<UIWidget>().color);
		r.Apply("send:MainMenuManager.HideAR");
		r.Apply("wait:2");
		Assert.Equal("MainMenu", PanelManager.instance.currentPanel);
	}

	[Fact]
	public void AnImageTargetWithoutItsTrackableIsStillHidden()
	{
		new Runner(_ => { });
		GameObject target = new GameObject("LBPKUnlock");
		CustomTrackableEventHandler handler = target.AddComponent<CustomTrackableEventHandler>();
		handler.targetAnimation = SceneKit.Add<Animation>("LBPKUnlockModel", target);
		MeshRenderer mesh = SceneKit.Add<MeshRenderer>("LBPKUnlockMesh", target);
		handler.startParticleSystem = SceneKit.Add<ParticleSystem>("LBPKUnlockBurst", target);
		handler.loopParticleSystem = SceneKit.Add<ParticleSystem>("LBPKUnlockSparkle", target);
		// No trackable component is added. Initialize must still hide the mesh.
		handler.Initialize();
		Assert.False(mesh.enabled);
	}

	[Fact]
	public void TheTokenScanIsRewardedOnceThenRefusedWhileWaiting()
	{
		Runner r = Start();
		// The TokenManager click comes before the first AR visit, and that scan is rewarded with
		// one token.
		r.Run("MainMenu", Offline, "wait:14", "click:TokenManager", "send:MainMenuManager.ShowAR", "wait:2",
			"scan:TokenCard", "wait:3.5", "send:MainMenuManager.HideAR", "wait:2");
		Assert.Equal(1, TokenManager.instance.tokens);

		r.Apply("click:TokenManager");
		r.Apply("send:MainMenuManager.ShowAR");
		r.Apply("wait:1");
		// A second AR visit shows the once-a-day pop-up, stays on ARIntro and gives no token.
		Assert.Contains(r.lines, l => l.EndsWith("pop-up: MAIN MENU AR MENU CONTINUE BUTTON: MAIN MENU AR MENU ONCE A DAY"));
		Assert.Equal("ARIntro", PanelManager.instance.currentPanel);
		Assert.Equal(1, TokenManager.instance.tokens);
	}

	[Fact]
	public void ADragTurnsTheIslandWhichThenEasesBackToItsIdleSpin()
	{
		Runner r = Start();
		r.Run("MainMenu", Offline, "wait:14");
		Transform island = SceneKit.Find("Island").transform;
		float before = island.eulerAngles.y;
		r.Apply("press:IslandInput");
		// Three drags of 40 to the right must turn the island by more than 2 degrees.
		for (int i = 0; i < 3; i++) r.Apply("drag:IslandInput:40,0");
		r.Apply("release:IslandInput");
		Assert.True(Mathf.DeltaAngle(before, island.eulerAngles.y) > 2f);

		r.Apply("wait:2");
		// Two seconds after release the easing back is taken as done.
		before = island.eulerAngles.y;
		r.Apply("wait:1");
		// The idle spin turns about -2 degrees per second, compared after rounding to whole
		// degrees.
		Assert.Equal(-2f, Mathf.DeltaAngle(before, island.eulerAngles.y), 0);
		Transform line = SceneKit.Find("INFButtonLineSprite").transform;
		Assert.Equal(1.5f, line.localScale.y, 3);
		Assert.Equal(1f, line.localScale.z);
	}

	static UILabel FirstRowTitle() { return SceneKit.Find("AchievementRow(Clone)").GetComponent<MainMenuAchievementInfo>().titleLabel; }

	[Fact]
	public void ADebugButtonCompletesAnAchievementOnceAndItsRowStaysUnlocked()
	{
		Runner r = Start();
		r.Run("MainMenu", Offline, "wait:14", "send:MainMenuManager.ShowAchievementsMenu", "wait:1");
		// A gray title marks a locked achievement. It turns white once completed.
		Assert.Equal(Color.gray, FirstRowTitle().color);
		r.Apply("click:AchievementRow(Clone)");
		// Clicking a row acts as a debug completion of INF_FirstRun, with one pop-up and a saved
		// value of 1.
		r.Apply("wait:4");
		Assert.Equal(1, Count(r, "achievement pop-up: INF_FirstRun TITLE: INF_FirstRun MESSAGE"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("INF_FirstRun"));

		r.Apply("load:MainMenu");
		r.Apply("wait:4");
		r.Apply("send:MainMenuManager.ShowAchievementsMenu");
		r.Apply("wait:1");
		Assert.Equal(Color.white, FirstRowTitle().color);
		r.Apply("click:AchievementRow(Clone)");
		r.Apply("wait:4");
		// After a reload the completed row gives no second pop-up.
		Assert.Equal(1, Count(r, "achievement pop-up: INF_FirstRun TITLE: INF_FirstRun MESSAGE"));
	}

	[Fact]
	public void TheAchievementsMenuPagesBySwipeAndByItsDots()
	{
		Runner r = Start();
		r.Run("MainMenu", "wait:16", "send:MainMenuManager.ShowAchievementsMenu", "wait:1",
			"press:AchievementsSwipe", "drag:AchievementsSwipe:-100,0", "release:AchievementsSwipe", "wait:2");
		Transform pages = SceneKit.Find("AchievementPages").transform;
		PageIndicator[] dots = SceneKit.Find("PageIndicators").GetComponentsInChildren<PageIndicator>();
		Func<float[]> lit = () => Array.ConvertAll(dots, d => d.checkedWidget.alpha);
		Assert.Equal(-1024f, pages.localPosition.x, 0);
		Assert.Equal(new[] { 0f, 1f }, lit());

		// The first dot found by that name leads back to page one at x 0.
		r.Apply("press:PageIndicator(Clone)");
		r.Apply("release:PageIndicator(Clone)");
		r.Apply("wait:2");
		Assert.Equal(0f, pages.localPosition.x, 0);
		Assert.Equal(new[] { 1f, 0f }, lit());
	}

	[Fact]
	public void AFailedDownloadShowsTheErrorPopUpAndLeavesTheGameInactive()
	{
		Runner r = Start();
		PlayerPrefs.SetInt("LBPK_Unlocked", 1);
		// An info file whose bundle download fails.
		r.Run("MainMenu", "set:MainMenuManager.MainMenuManager.updateInformationDownloadURL=" + UpdateServer.Address + "/LBPKBundleInfoMissing.txt",
			"wait:16", "click:LBPKButton", "click:DownloadYesButton", "wait:1");
		Assert.Contains(r.lines, l => l.EndsWith("pop-up: ERROR: MAIN MENU ERROR DOWNLOAD"));
		// A failed download writes no bundle file.
		Assert.False(File.Exists(Path.Combine(r.dataPath, "Missing.unity3d")));
		Assert.False(Active("LBPKButtonOpenMenu"));
	}

	[Fact]
	public void InAGameSceneCountersCountUpAndACompletionChangesTheMissions()
	{
		Runner r = Start();
		string boost = "send:LBPKAchievements.IncrementHoardBoostAchievement";
		// Four boosts give 0.8, so each adds 0.2 and five complete LBPK_TACKLES.
		r.Run("LBPK", "wait:1", boost, boost, boost, boost);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("LBPK_TACKLES"), 3);
		Predicate<string> refresh = l => l.Contains("Refreshing Achievements:");
		// Achievements are refreshed once when the scene starts.
		Assert.Single(r.lines.FindAll(refresh));

		r.Apply(boost);
		Assert.Equal(1f, PlayerPrefs.GetFloat("LBPK_TACKLES"));
		// The total moves 0.02 per boost: 5 × 0.02 = 0.1.
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("LBPK_TACKLES_TOTAL"), 3);
		Assert.Contains(r.lines, l => l.EndsWith("Flurry event Achievement Complete (Achievement ID=LBPK_TACKLES)"));
		// A completion refreshes the achievements again and replaces the finished mission's label.
		Assert.Equal(2, r.lines.FindAll(refresh).Count);
		Assert.NotEqual("- LBPK_TACKLES MESSAGE", SceneKit.Find("Mission").GetComponent<UILabel>().text);
		r.Apply("wait:1");
		// The completion pop-up comes within a second and only once.
		Assert.Equal(1, Count(r, "achievement pop-up: LBPK_TACKLES TITLE: LBPK_TACKLES MESSAGE"));

		// The total goes on counting over a race and the next.
		foreach (string step in new[] { "send:LBPK.StartMainGame", "wait:4", boost, "send:LBPK.RestartGame", "wait:5", boost }) r.Apply(step);
		// Two more boosts over two races: 7 × 0.02 = 0.14.
		Assert.Equal(0.14f, PlayerPrefs.GetFloat("LBPK_TACKLES_TOTAL"), 3);
	}
}
