/*
 * Store panel showing cash and respect, with a watch-video button. Any code can call
 * UpdateCashLabel or UpdateRespectLabel to refresh the labels of every live store through the
 * static events. While the panel is enabled, each firing of the Vungle ad-end event adds 1000 to
 * the bank balance and refreshes both the top bar and the store cash labels. Banner visibility on
 * entry is remembered and restored on exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIStore : MonoBehaviour
{
    public UIStore()
    {
    }

    /// <summary>
    /// Cash and respect labels refresh through these static events; each store instance subscribes
    /// in Awake and unsubscribes in OnDestroy.
    /// </summary>
    public static event BankBalanceHandler OnBankBalanceUpdate;

    public static event RespectUpdateHandler OnRespectUpdate;

    private void Awake()
    {
        UIStore.OnBankBalanceUpdate += new BankBalanceHandler(this.UpdateCash);
        UIStore.OnRespectUpdate += new RespectUpdateHandler(this.UpdateRespect);
    }

    private void OnDestroy()
    {
        UIStore.OnBankBalanceUpdate -= new BankBalanceHandler(this.UpdateCash);
        UIStore.OnRespectUpdate -= new RespectUpdateHandler(this.UpdateRespect);
    }

    private void OnEnable()
    {
        // The reward handler is attached only while the panel is enabled, and OnDisable detaches
        // it.
        VungleAndroidManager.onAdEndEvent += new Action(this.HandleVungleSDKwillCloseAdEvent);
        if (AdAndIAPManager.instance)
        {
            if (AdAndIAPManager.instance.isShowingBannerAd)
            {
                this.adWasVisible = true;
            }

            AdAndIAPManager.instance.ShowBannerAd();
        }

        if (this.scrollview)
        {
            this.scrollview.ResetPosition();
        }
    }

    private void OnDisable()
    {
        VungleAndroidManager.onAdEndEvent -= new Action(this.HandleVungleSDKwillCloseAdEvent);
        if (AdAndIAPManager.instance)
        {
            if (this.adWasVisible)
            {
                AdAndIAPManager.instance.ShowBannerAd();
            }
            else
            {
            	AdAndIAPManager.instance.HideBannerAd();
            }

            this.adWasVisible = false;
        }
    }

    /// <summary>
    /// This parameterless overload is the one attached to onAdEndEvent; the new balance is pushed
    /// to both cash displays right after it is added.
    /// </summary>
    private void HandleVungleSDKwillCloseAdEvent()
    {
        Debug.Log("Paise Dedo...");
        PreferenceManager.bankBalance += 1000L;
        UITopUIPanel.UpdateCashLabel();
        UIStore.UpdateCashLabel();
    }
    
	/// <summary>
	/// Reads completedView from the dictionary; a missing key leaves null, which Convert.ToBoolean
	/// turns into false, so no reward. A completed view adds 500 without refreshing any label.
	/// </summary>
	private void HandleVungleSDKwillCloseAdEvent(Dictionary<string, object> obj)
	{
		bool completedView;
		object completedViewValue;
		obj.TryGetValue("completedView", out completedViewValue);
		completedView = Convert.ToBoolean(completedViewValue);
	
	    if (completedView == true)
	    {
	        Debug.Log("Paise Dedo...");
	        PreferenceManager.bankBalance += 500L;
	    }
	    else
	    {
	    }
	}

    private void Start()
    {
        this.Init();
    }

    private void UpdateCash()
    {
        this.cashLabel.text = PreferenceManager.bankBalance.ToString();
    }

    private void UpdateRespect()
    {
        this.respectLabel.text = PreferenceManager.respect.ToString();
    }

    public static void UpdateCashLabel()
    {
        if (UIStore.OnBankBalanceUpdate != null)
        {
            UIStore.OnBankBalanceUpdate();
        }
    }

    public static void UpdateRespectLabel()
    {
        if (UIStore.OnRespectUpdate != null)
        {
            UIStore.OnRespectUpdate();
        }
    }

    public void Init()
    {
        // Pushes the stored cash and respect into every subscribed store's labels, this one
        // included, since Awake has already subscribed it.
        UIStore.UpdateCashLabel();
        UIStore.UpdateRespectLabel();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            this.UIBackButtonPressed();
        }
    }

    private void WatchVideoButtonClicked()
    {
        Debug.Log("Want to wacth a video");
        // Plays a Vungle ad when one is ready, otherwise falls back to an AdMob interstitial.
        if (Vungle.isAdvertAvailable())
        {
            VungleAndroid.playAd(false, string.Empty);
        }
        else
        {
            AdmobAdManager.instance.ShowInterstitial();
        }
    }

    private void UIBackButtonPressed()
    {
        this.HideStorePanel();
    }

    private void HideStorePanel()
    {
        // Deactivating runs OnDisable, which detaches the ad handler and restores the banner; in
        // the garage the previous UI state then returns.
        base.gameObject.SetActive(false);
        if (GlobalManager.instance.m_eGameState == EGameState.Garage)
        {
            UIManager.instance.SetUIState(UIManager.instance.lastState);
        }
    }

    private void BuyItem(GameObject go)
    { 
    }

    private void ItemPurchased(StoreObject storeObject)
    {
        switch (storeObject.productName)
        {
            case "5000Cash":
                break;
            case "20000Cash":
                break;
            case "50000Cash":
                break;
            case "100000Cash":
                break;
            case "RemoveAds":
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Set in OnEnable when a banner was already visible; read and reset in OnDisable.
	/// </summary>
	private bool adWasVisible;

    public UILabel cashLabel;

    public UILabel respectLabel;

    public UIScrollView scrollview;

    private StoreObject storeObject;
}
