// Stand-in for Unity's Application, Resources, TextAsset, PlayerPrefs, Screen, Time and Debug: settings come from EngineHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		internal static string levelName = "";

		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
		public static string loadedLevelName { get { return levelName; } }

		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
		/// <summary>
		/// The returned operation stays at progress 0 until the load runs at the end of an
		/// Engine.Frame, then jumps straight to done with progress 1, whereas Unity reports
		/// progress while a level loads in the background.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName, false); }
		public static void LoadLevelAdditive(string name) { Engine.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true); }

		public static void Quit()
		{
			// Unlike Unity's player, nothing exits here: scripts keep running after Quit, and the
			// host only sees QuitRequested set.
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray()) if (!mb.destroyed && mb.live) Engine.Run(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}
		/// <summary>
		/// Only logs the address, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>Writes a blank image (nothing is rendered here), relative to persistentDataPath as on a device.</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToJPG());
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>From EngineHost.ResourcesRoot: .prefab -> GameObject template, .json/.txt/.bytes -> TextAsset, .png/.jpg -> Texture2D;
		/// a texture or other asset type with no file gives a blank placeholder named after the path.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string b = Path.Combine(EngineHost.ResourcesRoot, path), file;
			string last = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
				if (File.Exists(file = b + ".prefab"))
				{
					GameObject g = (GameObject)Cached(file, () => { GameObject t = SceneFile.LoadPrefab(file); t.name = last; return t; });
					return type.IsInstanceOfType(g) ? g : g.GetComponent(type);
				}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".json", ".txt", ".bytes" })
					if (File.Exists(file = b + ext))
						return Cached(file, () => new TextAsset { name = last, text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) });
			if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				foreach (string ext in new[] { ".png", ".jpg" })
					if (File.Exists(file = b + ext))
						return Cached(file, () => { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(file)); t.name = last; return t; });
				if (type != typeof(Object)) return Cached(b + "|blank", () => new Texture2D(2, 2) { name = last });
			}
			if (type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null
				&& type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && type != typeof(TextAsset))
				return Cached(b + "|" + type.FullName, () => { var o = (Object)Activator.CreateInstance(type); o.name = last; return o; });
			return null;
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (!cache.TryGetValue(key, out o) || !o) cache[key] = o = make();
			return o;
		}

		/// <summary>
		/// Does nothing here, whereas Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// Returns an operation that is already done, whereas Unity's finishes over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	/// <summary>Kept in memory; Save() (and Application.Quit) writes playerprefs.json in persistentDataPath, read back at start.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, "playerprefs.json"); } }

		static PlayerPrefs() { Load(); }

		internal static void Load()
		{
			prefs.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (KeyValuePair<string, string[]> p in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
				prefs[p.Key] = p.Value[0] == "int" ? int.Parse(p.Value[1], CultureInfo.InvariantCulture)
					: p.Value[0] == "float" ? float.Parse(p.Value[1], CultureInfo.InvariantCulture) : (object)p.Value[1];
		}

		public static void Save()
		{
			var data = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> p in prefs)
				data[p.Key] = new[] { p.Value is int ? "int" : p.Value is float ? "float" : "string", System.Convert.ToString(p.Value, CultureInfo.InvariantCulture) };
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
		}

		static T Get<T>(string key, T defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Scripts and the host can set these here; in Unity, width and height are read-only and
		/// follow the display.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Time
	{
		internal static bool inFixed;
		internal static float fixedAccumulator, frameDelta;

		public static float time { get; private set; }
		/// <summary>The frame step times timeScale (the fixed step inside FixedUpdate).</summary>
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// Gives the raw frame step with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Advances by the host's simulated frame step rather than by wall-clock time as in Unity,
		/// and Time.Reset sets it back to zero.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			realtimeSinceStartup += step;
			frameDelta = step * timeScale;
			time += frameDelta;
		}

		internal static void Reset()
		{
			time = frameDelta = realtimeSinceStartup = fixedAccumulator = 0f;
			frameCount = 0;
			inFixed = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	/// <summary>Each message is one line on standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Console.WriteLine("Error: " + (message ?? "Null")); }
	}
}
