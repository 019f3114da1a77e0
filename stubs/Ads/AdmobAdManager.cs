// Stands in for the AdMob plug-in's manager component: banner and interstitial requests are recorded, nothing is drawn.
using UnityEngine;

public class AdmobAdManager : MonoBehaviour
{
	public static AdmobAdManager instance;

	public bool isBannerShown;
	public int interstitialsRequested;
	public int interstitialsShown;

	void Awake()
	{
		instance = this;
	}

	public void ShowBanner()
	{
		isBannerShown = true;
	}

	public void HideBanner()
	{
		isBannerShown = false;
	}

	public void LoadInterstitial()
	{
		interstitialsRequested++;
	}

	public void ShowInterstitial()
	{
		interstitialsShown++;
		Debug.Log("AdMob: interstitial shown");
	}
}
