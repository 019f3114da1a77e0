/*
 * Drives the top bar, which shows the bank balance and respect stored in PreferenceManager and
 * offers back, options and store actions. Label refreshes go through two static events: any code
 * calls UpdateCashLabel or UpdateRespectLabel, and every live panel that subscribed in Awake
 * rewrites its label. The panel also listens to UIManager's state changes to show or hide itself
 * and the store button. It maps the back button to the previous screen for the current state.
 * Options and store screens are loaded from Resources and parented under cam.
 */
using UnityEngine;


//top panel UI controller which shows money, total respect and options

public class UITopUIPanel : MonoBehaviour
{
    private UIPanel topUIPanel;
	public GameObject optionsScreen;
	private GameObject storeScreen;
	/// <summary>
	/// Current options screen instance, replaced on every OpenSettingsPage call.
	/// </summary>
	private GameObject optionsScreeninstAsset;
	/// <summary>
	/// Store instance, created once and afterwards only reactivated.
	/// </summary>
	private GameObject storeScreeninstAsset;
	public UILabel cash;
	public UILabel respect;
	public  GameObject storeButton;

	/// <summary>
	/// Static, so any code can ask for a refresh without a reference to a panel; each panel
	/// instance adds its own handlers.
	/// </summary>
	public static event BankBalanceHandler OnBankBalanceUpdate;
	public static event RespectUpdateHandler OnRespectUpdate;

    public GameObject cam;

    private void Start()
    {
        topUIPanel = gameObject.GetComponent<UIPanel>();
        UIManager.instance.onUIStateChange += HandleUIState;
		// Fill both labels once here, because the events only report later changes.
		UpdateCash ();
		UpdateRespect ();
    }

	public static void UpdateCashLabel()
	{
		// The null check skips the call when no panel has subscribed, e.g. when no top panel
		// exists in the scene.
		if (OnBankBalanceUpdate != null)
			OnBankBalanceUpdate ();
	}
	public static void UpdateRespectLabel()
	{
		if (OnRespectUpdate != null)
			OnRespectUpdate ();
	}
    private void Awake()
    {
		OnBankBalanceUpdate += UpdateCash;
		OnRespectUpdate += UpdateRespect;
    }

    private void OnDestroy()
    {
		// The static events hold a reference to this instance; removing the handlers stops them
		// writing to labels of a destroyed panel.
		OnBankBalanceUpdate -= UpdateCash;
		OnRespectUpdate -= UpdateRespect;
		// UIManager may already be destroyed during scene teardown, so it is checked before
		// unsubscribing.
		if (UIManager.instance)
			UIManager.instance.onUIStateChange -= HandleUIState;
    }

    void HandleUIState()
    {
        // Only OnlineMultiPlayer hides the store button, and only MainMenu hides the panel; any
        // state not listed leaves both as they are.
        switch (UIManager.instance.uiState)
        {
            case UIState.OnlineMultiPlayer:
			storeButton.SetActive(false);
                FadeInPanel();
                break;
            case UIState.LocalMultiPlayer:
				storeButton.SetActive(true);
                FadeInPanel();
                break;
            case UIState.MultiPlayerModeSelection:
				storeButton.SetActive(true);
                FadeInPanel();
                break;
        case UIState.CarOrbitMode:
			storeButton.SetActive(true);
            FadeInPanel();
            break;
        case UIState.CarSelection:
			storeButton.SetActive(true);
            FadeInPanel();
            break;
        case UIState.CarCustomization:
			storeButton.SetActive(true);
            FadeInPanel();
            break;
        case UIState.LevelSelection:
			storeButton.SetActive(true);
            FadeInPanel();
            break;
        case UIState.ChapterSelection:
			storeButton.SetActive(true);
            FadeInPanel();
            break;
        case UIState.MainMenu:
			storeButton.SetActive(true);
            FadeOutPanel();
            break;
        }
    }

    public void UIBackButtonPressed()
    {
        // Each state steps back one screen, e.g. LevelSelection goes to ChapterSelection; MainMenu
        // quits, DialogScreen only closes the dialog, and unlisted states do nothing.
        switch (UIManager.instance.uiState)
        {
            case UIState.CarOrbitMode:
                UIManager.instance.ToggleFreeCam();
                break;
            case UIState.OnlineMultiPlayer:
					UIManager.instance.BackToCarSelection();
                break;
            case UIState.LocalMultiPlayer:
				UIManager.instance.BackToCarSelection();
                break;
            case UIState.MultiPlayerModeSelection:
				UIManager.instance.BackToMainMenu();
                break;
            case UIState.CarCustomization:
                UIManager.instance.BackToCarSelection();
                // Leaving customization also resets the body-part camera view to none.
                BodyPartCameraManager.instance.ChangeCameraView(EBodyPartCam.None);
                break;
            case UIState.CarSelection:
                UIManager.instance.BackToLevelSelection();
                break;
            case UIState.LevelSelection:
                UIManager.instance.BackToChapterSelection();
                break;
            case UIState.ChapterSelection:
                UIManager.instance.BackToMainMenu();
                break;
        case UIState.MainMenu:
            UIManager.instance.QuitGame();
            break;
        case UIState.DialogScreen:
            UIManager.instance.HideDialogPanel();
            break;
        }
    }

    private void FadeInPanel()
    {
        // No animation here; the whole panel object is simply switched on or off.
        gameObject.SetActive(true);
    }

    private void FadeOutPanel()
    {
        gameObject.SetActive(false);
    }

    void OpenSettingsPage()
    {
        // The current state is saved before switching, so the options screen has a state to return
        // to.
        UIManager.instance.lastState = UIManager.instance.uiState;
        UIManager.instance.SetUIState(UIState.OptionsScreen);
       // A new options screen is loaded and added under cam on every call; the previous one is destroyed.
       optionsScreen = Resources.Load("UIPrefabs/OptionsScreen") as GameObject;
       if (optionsScreeninstAsset)
           Destroy(optionsScreeninstAsset);
           optionsScreeninstAsset = NGUITools.AddChild(cam, optionsScreen);
               // The new instance's anchors and stretches are pointed at cam's camera and set to
               // run once, so they lay out a single time against the camera they sit under.
               UIAnchor[] anchorList = optionsScreeninstAsset.GetComponentsInChildren<UIAnchor>();
               for (int i = 0; i < anchorList.Length; i++)
               {
               		anchorList[i].uiCamera = cam.camera;
               		anchorList[i].runOnlyOnce = true;
               }
               UIStretch[] stretchList = optionsScreeninstAsset.GetComponentsInChildren<UIStretch>();
               for (int i = 0; i < stretchList.Length; i++)
               {
               		stretchList[i].uiCamera = cam.camera;
					stretchList[i].runOnlyOnce = true;
               }
            
    }

    void OpenStore()
    {
        UIManager.instance.lastState = UIManager.instance.uiState;
        UIManager.instance.SetUIState(UIState.StoreScreen);
        // Unlike the options screen, the store is created only on the first call; later calls
        // reactivate the existing instance.
        if(storeScreeninstAsset == null)
		{
       storeScreen = Resources.Load("UIPrefabs/StorePanel") as GameObject;
           storeScreeninstAsset = NGUITools.AddChild(cam, storeScreen);
               UIAnchor[] anchorList = storeScreeninstAsset.GetComponentsInChildren<UIAnchor>();
               for (int i = 0; i < anchorList.Length; i++)
               {
               		anchorList[i].uiCamera = cam.camera;
					anchorList[i].runOnlyOnce = true;
               }
               UIStretch[] stretchList = storeScreeninstAsset.GetComponentsInChildren<UIStretch>();
               for (int i = 0; i < stretchList.Length; i++)
               {
               		stretchList[i].uiCamera = cam.camera;
					stretchList[i].runOnlyOnce = true;
               }
           
		}else{
			storeScreeninstAsset.SetActive(true);
		}
    }

	void UpdateCash()
	{
		// The value is read fresh from PreferenceManager on every event rather than cached.
		cash.text = PreferenceManager.bankBalance.ToString ();
	}

	void UpdateRespect()
	{
		respect.text = PreferenceManager.respect.ToString ();
	}
}
