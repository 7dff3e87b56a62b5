// Engine stand-in: time, logging, saved preferences, the application and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Simulated time: scaled time moves by the frame time times timeScale, real time by the frame time.</summary>
	public static partial class Time
	{
		static float scaledDelta, unscaledTime, scaledTime, fixedClock;
		static bool inFixed;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
		public static float time { get { return inFixed ? fixedClock : scaledTime; } }
		public static float fixedTime { get { return fixedClock; } }
		/// <summary>
		/// This advances by the simulated frame times, not by the wall clock that Unity reads.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void ResetClock() { scaledDelta = unscaledTime = scaledTime = fixedClock = 0f; frameCount = 0; timeScale = 1f; }
		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledTime += frame;
			scaledDelta = frame * timeScale;
			scaledTime += scaledDelta;
		}
		internal static void BeginFixed() { fixedClock += fixedDeltaTime; inFixed = true; }
		internal static void EndFixed() { inFixed = false; }
	}

	public static partial class Debug
	{
		public static void Log(object message) { Engine.log(LogType.Log, message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.log(LogType.Warning, message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.log(LogType.Error, message == null ? "Null" : message.ToString()); }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	/// <summary>Saved preferences, kept in a file under persistentDataPath and written on each set.</summary>
	public static partial class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (KeyValuePair<string, JsonElement> p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
			{
				// A float with a whole value such as 2f is saved as 2 and loads back as an int, so
				// GetFloat then returns the fallback, while Unity keeps the type.
				if (p.Value.ValueKind == JsonValueKind.String) values[p.Key] = p.Value.GetString();
				else if (p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains(".")) values[p.Key] = i;
				else values[p.Key] = p.Value.GetSingle();
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}
		/// <summary>Every saved key with its value as text, for the example's report.</summary>
		public static Dictionary<string, string> Snapshot()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> p in values) d[p.Key] = Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture);
			return d;
		}
		/// <summary>
		/// The file is written on every set, whereas Unity writes preferences to disk on Save or on
		/// quitting.
		/// </summary>
		static void Set(string key, object value) { values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int fallback) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : fallback; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float fallback) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : fallback; }
		public static string GetString(string key, string fallback) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : fallback; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
	}

	public static partial class Application
	{
		public static string persistentDataPath { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static bool isPlaying { get { return true; } }
		/// <summary>Loads the scene at the end of this frame, as the engine does.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void Quit() { Engine.quitRequested = true; }
	}

	public static partial class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720, while Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}


	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { }
	/// <summary>
	/// min and max are discarded here, while Unity's RangeAttribute keeps them as fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
}
