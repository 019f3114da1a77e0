/*
 * Keeps one instance across scene loads and forwards banner and interstitial requests to
 * AdmobAdManager when that instance exists; the banner flag changes even when it does not. Events
 * only go to the Unity log.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Banner and interstitial ads and analytics events, handed to the ad stand-ins; survives level loads.
/// </summary>
public class AdAndIAPManager : MonoBehaviour {
	public static AdAndIAPManager instance;
	public bool isShowingBannerAd;

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (instance != this) {
			Destroy(gameObject);
		}
	}

	public void ShowBannerAd() {
		isShowingBannerAd = true;
		if (AdmobAdManager.instance)
			AdmobAdManager.instance.ShowBanner();
	}

	public void HideBannerAd() {
		isShowingBannerAd = false;
		if (AdmobAdManager.instance)
			AdmobAdManager.instance.HideBanner();
	}

	public void LoadInterstitial() {
		if (AdmobAdManager.instance)
			AdmobAdManager.instance.LoadInterstitial();
	}

	public void LogFlurryEvent(string eventName) {
		Debug.Log("Event: " + eventName);
	}

	public void LogFlurryEvent(string eventName, Dictionary<string, string> parameters) {
		string text = "Event: " + eventName;
		// Each pair is appended as key=value, in dictionary order; a null dictionary throws.
		foreach (KeyValuePair<string, string> pair in parameters)
			text += ", " + pair.Key + "=" + pair.Value;
		Debug.Log(text);
	}
}
