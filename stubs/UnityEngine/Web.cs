// Stand-in for Unity's downloads, asset bundles and Android bridge (WWW, AssetBundle, Caching, AndroidJavaObject): reads a local folder and host-set values, no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>Reads the URL's path under LocalRoot (the host is dropped; file:// URLs are read directly). Completes at once.</summary>
	public class WWW : YieldInstruction, IDisposable
	{
		/// <summary>Folder that stands in for every server; default persistentDataPath/www.</summary>
		public static string LocalRoot;

		public readonly string url;
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		readonly string path;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile) path = uri.LocalPath;
			else
			{
				string local = Uri.TryCreate(url, UriKind.Absolute, out uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : url.Split('?')[0];
				path = Path.Combine(LocalRoot ?? Path.Combine(Application.persistentDataPath, "www"), local.TrimStart('/'));
			}
			if (File.Exists(path)) { bytes = File.ReadAllBytes(path); progress = 1f; }
			else error = "404 Not Found: " + url;
			isDone = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The downloaded file read as a prefab (DESIGN.md's format); null with an error when it is not one.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && bytes != null && error == null)
				{
					try { bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path), mainAsset = SceneFile.LoadPrefab(path) }; }
					catch (Exception e) { error = "Not an asset bundle: " + e.Message; }
				}
				return bundle;
			}
		}

		public void Dispose() { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		/// <summary>Nothing is cached here: downloads are read from WWW.LocalRoot each time.</summary>
		public static bool CleanCache() { return true; }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }

		/// <summary>The main object or its descendant with this name, when of the requested type.</summary>
		public Object Load(string name, Type type)
		{
			GameObject g = mainAsset as GameObject;
			if (g == null) return null;
			Transform t = g.name == name ? g.transform : g.transform.Find(name);
			if (t == null) return null;
			return type.IsInstanceOfType(t.gameObject) ? t.gameObject : t.GetComponent(type);
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = Load(name, type), isDone = true, progress = 1f };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset != null) DestroyImmediate(mainAsset);
			mainAsset = null;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>The Android device's Java side: every field, static field and call result is read by name from HostValues.</summary>
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Filled by the host, e.g. "widthPixels", "heightPixels", "xdpi", "ydpi", "density", "MODEL".</summary>
		public static Dictionary<string, object> HostValues = new Dictionary<string, object>();
		/// <summary>For the example: one host value, read as whatever type the script asks for.</summary>
		public static void SetHostValue(string name, string value) { HostValues[name] = value; }
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Read<T>(methodName); }
		public T Get<T>(string fieldName) { return Read<T>(fieldName); }
		public T GetStatic<T>(string fieldName) { return Read<T>(fieldName); }

		/// <summary>An unset object-valued name gives a fresh object; other unset names give default(T).</summary>
		static T Read<T>(string name)
		{
			object v;
			if (HostValues.TryGetValue(name, out v) && v != null)
				return v is T ? (T)v : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
