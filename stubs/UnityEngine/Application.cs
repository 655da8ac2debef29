// Stand-in for the Unity engine on an Android phone: Application, Screen, Input, PlayerPrefs, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum ScreenOrientation { Portrait = 1 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { Escape = 27 }

	public static class Application
	{
		static List<KeyValuePair<string, int>> shots = new List<KeyValuePair<string, int>>();
		internal static void Reset() { shots.Clear(); targetFrameRate = -1; }

		/// <summary>
		/// Always Android, and isEditor below always false, whatever machine runs this stub; Unity
		/// reports the platform it actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return Host.DataPath; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name) { Runtime.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Runtime.RequestLoad(name, true); }
		public static bool isLoadingLevel { get { return Runtime.pendingLoads.Count > 0; } }

		/// <summary>
		/// Only reports the URL as an output line; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Host.Report("url: " + url); }
		/// <summary>
		/// Unlike Unity, this does not end the app at once: it saves prefs, reports, and sets a
		/// flag that stops the Player's command loop, and the current frame still runs to its end.
		/// </summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.Report("quit");
			Host.QuitRequested = true;
		}
		// Writes a blank PNG at persistentDataPath/filename one frame later.
		public static void CaptureScreenshot(string filename) { shots.Add(new KeyValuePair<string, int>(filename, Time.frameCount + 1)); }
		internal static void WriteScreenshots()
		{
			foreach (KeyValuePair<string, int> s in shots.ToArray())
			{
				if (s.Value > Time.frameCount) continue;
				shots.Remove(s);
				string path = Path.IsPathRooted(s.Key) ? s.Key : Path.Combine(persistentDataPath, s.Key);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, BlankPng);
			}
		}
		internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Starts at 640 by 960 rather than the device's size, and only SetResolution changes it.
		/// </summary>
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;
		internal static void Reset() { width = 640; height = 960; }
		/// <summary>
		/// Always Portrait, and currentResolution always gives 640 by 960, even after
		/// SetResolution.
		/// </summary>
		public static ScreenOrientation orientation { get { return ScreenOrientation.Portrait; } }
		public static Resolution currentResolution { get { return new Resolution { width = 640, height = 960 }; } }
		/// <summary>
		/// Takes effect at once and ignores fullscreen; Unity applies a resolution change when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	// One finger, driven by Host.Touch/Move/Release: each queued event shows in one frame.
	public static class Input
	{
		static Queue<KeyValuePair<TouchPhase, Vector2>> events = new Queue<KeyValuePair<TouchPhase, Vector2>>();
		static bool hasTouch;
		static Touch touch;
		static bool backPending, backDown;
		internal static void Reset() { events.Clear(); hasTouch = false; backPending = backDown = false; }
		internal static void Enqueue(TouchPhase phase, Vector2 p) { events.Enqueue(new KeyValuePair<TouchPhase, Vector2>(phase, p)); }
		internal static void PressBack() { backPending = true; }
		internal static void BeginFrame()
		{
			if (hasTouch && touch.phase == TouchPhase.Ended) hasTouch = false;
			if (hasTouch) { touch.phase = TouchPhase.Stationary; touch.deltaPosition = Vector2.zero; }
			if (events.Count > 0)
			{
				KeyValuePair<TouchPhase, Vector2> e = events.Dequeue();
				if (e.Key == TouchPhase.Began || (e.Key == TouchPhase.Moved && !hasTouch))
				{
					hasTouch = true;
					touch = new Touch { position = e.Value, phase = TouchPhase.Began };
				}
				else if (e.Key == TouchPhase.Moved)
				{
					touch.deltaPosition = e.Value - touch.position;
					touch.position = e.Value;
					touch.phase = TouchPhase.Moved;
				}
				else if (hasTouch) touch.phase = TouchPhase.Ended;
			}
			backDown = backPending;
			backPending = false;
		}
		internal static void EndFrame() { }

		public static int touchCount { get { return hasTouch ? 1 : 0; } }
		public static Touch GetTouch(int index) { if (!hasTouch || index != 0) throw new ArgumentException("Index out of bounds."); return touch; }
		public static Vector3 mousePosition { get { return hasTouch ? (Vector3)touch.position : Vector3.zero; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && hasTouch && touch.phase == TouchPhase.Began; }
		public static bool GetMouseButton(int button) { return button == 0 && hasTouch && touch.phase != TouchPhase.Ended; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && hasTouch && touch.phase == TouchPhase.Ended; }
		/// <summary>
		/// Always 0 for any axis name, where Unity returns the named input axis.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && backDown; }
	}

	// Kept in memory, written to persistentDataPath/PlayerPrefs.json by Save (and Application.Quit).
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.json"); } }
		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonElement v = p.Value.GetProperty("v");
					string t = p.Value.GetProperty("t").GetString();
					if (t == "int") values[p.Name] = v.GetInt32();
					else if (t == "float") values[p.Name] = v.GetSingle();
					else values[p.Name] = v.GetString();
				}
			}
		}
		public static void Save()
		{
			if (Host.DataPath == null) return;
			Dictionary<string, object> o = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> kv in values)
				o[kv.Key] = new Dictionary<string, object> { { "t", kv.Value is int ? "int" : kv.Value is float ? "float" : "string" }, { "v", kv.Value } };
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(o, new JsonSerializerOptions { WriteIndented = true }));
		}
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	// Log lines go to the player as "log: ..." in a development build only.
	public static class Debug
	{
		public static bool isDebugBuild { get; internal set; }
		static void Out(string s) { if (isDebugBuild) Host.Report("log: " + s); }
		public static void Log(object message) { Out(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Out("warning: " + message); }
		/// <summary>
		/// The context argument is dropped here, as it is in the LogError overload below; Unity
		/// uses it to point at the object in the Editor.
		/// </summary>
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Out("error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
