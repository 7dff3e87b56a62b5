using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Names the scene that a builder makes, as the engine knows the scene by its file name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class SceneAttribute : Attribute
{
	public readonly string name;
	public SceneAttribute(string name) { this.name = name; }
}

/// <summary>Names a step of the example, written as NAME:ARGUMENT on the command line.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class StepAttribute : Attribute
{
	public readonly string name;
	public StepAttribute(string name) { this.name = name; }
}

/// <summary>Plays the engine's part: registers every scene builder, loads the first scene, applies the
/// steps and reports the log lines, the panel changes and the saved preferences that changed.</summary>
public class Runner
{
	readonly Action<string> output;
	readonly Dictionary<string, MethodInfo> steps = new Dictionary<string, MethodInfo>();
	public int exceptions { get { return Engine.exceptionCount; } }
	public readonly List<string> lines = new List<string>();
	public readonly string dataPath;
	string lastPanel, lastScene, lastPopUp, lastAchievement;

	public Runner(Action<string> output) : this(output, Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"))) { }
	public Runner(Action<string> output, string dataPath)
	{
		this.output = output;
		this.dataPath = dataPath;
		Engine.Reset(dataPath);
		UnityEngine.Random.seed = 1;
		Engine.log = (type, text) => Report((type == LogType.Log ? "" : type + ": ") + text);
		foreach (Type t in typeof(Runner).Assembly.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				SceneAttribute scene = m.GetCustomAttribute<SceneAttribute>();
				if (scene != null) { MethodInfo build = m; Engine.RegisterScene(scene.name, () => build.Invoke(null, null)); }
				StepAttribute step = m.GetCustomAttribute<StepAttribute>();
				if (step != null) steps[step.name] = m;
			}
		Engine.onFrameEnd -= ReportPanel;
		Engine.onFrameEnd += ReportPanel;
	}

	void Write(string line) { lines.Add(line); output(line); }

	/// <summary>A line stamped with the simulated time.</summary>
	void Report(string text) { Write(string.Format("[{0,8:F3}] {1}", Time.realtimeSinceStartup, text)); }

	/// <summary>Reports each scene loaded, each change of the current panel and each pop-up shown.</summary>
	void ReportPanel()
	{
		if (Application.loadedLevelName != lastScene) Report("scene: " + Application.loadedLevelName);
		lastScene = Application.loadedLevelName;
		string panel = PanelManager.instance != null ? PanelManager.instance.currentPanel : lastPanel;
		if (panel != lastPanel) Report("panel: " + (panel == "" ? "(none)" : panel));
		lastPanel = panel;
		GUIPopUp p = GUIPopUp.instance;
		string popUp = p != null && p.popUpContainer.gameObject.activeSelf ? p.titleLabel.text + ": " + p.messageLabel.text : null;
		if (popUp != null && popUp != lastPopUp) Report("pop-up: " + popUp);
		lastPopUp = popUp;
		AchievementPopUp a = AchievementPopUp.instance;
		string achievement = a != null && a.titleLabel != null && a.titleLabel.text != "" ? a.titleLabel.text + ": " + a.messageLabel.text : null;
		if (achievement != null && achievement != lastAchievement) Report("achievement pop-up: " + achievement);
		lastAchievement = achievement;
	}

	/// <summary>Loads the scene; set: steps before the first wait go in before it wakes.</summary>
	public void Run(string scene, params string[] stepList)
	{
		Dictionary<string, string> before = PlayerPrefs.Snapshot();
		int first = 0;
		Engine.LoadScene(scene, () =>
		{
			while (first < stepList.Length && stepList[first].StartsWith("set:")) Apply(stepList[first++]);
		});
		for (int i = first; i < stepList.Length && !Engine.quitRequested; i++) Apply(stepList[i]);
		if (Engine.quitRequested) Report("application quit");
		foreach (KeyValuePair<string, string> p in PlayerPrefs.Snapshot())
		{
			string old;
			if (!before.TryGetValue(p.Key, out old) || old != p.Value) Write("PlayerPrefs " + p.Key + " = " + p.Value);
		}
	}

	public void Apply(string step)
	{
		int colon = step.IndexOf(':');
		string name = colon < 0 ? step : step.Substring(0, colon), arg = colon < 0 ? "" : step.Substring(colon + 1);
		MethodInfo m;
		if (!steps.TryGetValue(name, out m)) throw new ArgumentException("unknown step: " + step);
		Report("> " + step);
		m.Invoke(null, new object[] { arg });
	}
}
