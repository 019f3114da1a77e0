// Shared test setup: a fresh engine on an empty data folder, the example's scenes, frames driven by the stand-in's loop.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Harness
{
	/// <summary>Resets the engine on a new empty data folder, seeds Random and loads the scene if one is named; returns the folder.</summary>
	public static string Start(string scene = null, string data = null)
	{
		data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		EngineHost.PersistentDataPath = data;
		EngineHost.Reset();
		UnityEngine.Random.InitSeed(1);
		if (scene != null) EngineHost.LoadScene(scene);
		return data;
	}

	public static GameObject Find(string path)
	{
		GameObject go = EngineHost.Find(path);
		Assert.True(go != null, "no object " + path);
		return go;
	}

	/// <summary>Sends OnClick as NGUI does for the button under the finger, then runs a frame.</summary>
	public static void Click(string path)
	{
		Find(path).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame();
	}

	public static void Key(KeyCode key)
	{
		EngineHost.KeyUp(key);
		EngineHost.Frame();
	}

	public static string Label(string path) { return Find(path).GetComponent<UILabel>().text; }

	public static bool Shown(string path) { return Find(path).activeInHierarchy; }
}
