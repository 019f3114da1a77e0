// Stands in for the Vungle video-ad SDK (Vungle, VungleAndroid, VungleAndroidManager): an ad "plays" and ends at once.
using System;
using UnityEngine;

public static class Vungle
{
	/// <summary>Host: whether an ad is ready to play.</summary>
	public static bool advertAvailable = true;
	public static string appId;

	static Vungle()
	{
		EngineHost.Resetting += delegate { advertAvailable = true; VungleAndroid.adsPlayed = 0; };
	}

	public static void init(string androidAppId, string iosAppId)
	{
		appId = androidAppId;
	}

	public static bool isAdvertAvailable()
	{
		return advertAvailable;
	}
}

public static class VungleAndroid
{
	public static int adsPlayed;

	/// <summary>Plays an ad when one is ready; its end raises VungleAndroidManager.onAdEndEvent.</summary>
	public static void playAd(bool incentivized, string user)
	{
		if (!Vungle.isAdvertAvailable())
		{
			Debug.Log("Vungle: no ad ready");
			return;
		}
		adsPlayed++;
		Debug.Log("Vungle: ad played" + (incentivized ? " (incentivized)" : string.Empty));
		VungleAndroidManager.AdEnded();
	}
}

public class VungleAndroidManager : MonoBehaviour
{
	public static event Action onAdEndEvent;

	static VungleAndroidManager()
	{
		EngineHost.Resetting += delegate { onAdEndEvent = null; };
	}

	internal static void AdEnded()
	{
		if (onAdEndEvent != null)
			onAdEndEvent();
	}
}
