// Stand-in for Unity's engine, written for this project: time, screen, input, preferences,
// scene loading, resources and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		internal static float levelLoadTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		// At 0, time and deltaTime stop.
		public static float timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 320 pixels unless the host sets it, unlike Unity, where it reports the
		/// real display size.
		/// </summary>
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 320;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// The host holds the touches; positions are in pixels from the bottom left.
	public static class Input
	{
		public static Touch[] touches { get { return Engine.touches.ToArray(); } }
		public static int touchCount { get { return Engine.touches.Count; } }
	}

	// Kept in a file, so that values survive a restart. PLAYERPREFS_PATH names the file.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		internal static string FilePath {
			get {
				return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".maze-playerprefs");
			}
		}

		internal static void Unload() { values = null; }

		static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath)) {
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						if (p[0] == "i") values[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
						else values[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(FilePath, Values.Select(kv => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
				kv.Value is int ? "i" : "f", kv.Key, kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value)));
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;

		// The scene is loaded at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Prefab(path); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.log.Add(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Errors go into the same list as plain logs, told apart only by the "Error: " prefix,
		/// unlike Unity, which keeps a separate error log type without changing the text.
		/// </summary>
		public static void LogError(object message) { Engine.log.Add("Error: " + message); }
	}
}
