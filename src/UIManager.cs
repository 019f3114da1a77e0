/*
 * Runs the garage and menu front end. It keeps one UIManager instance, switches which UIPanel
 * objects are active as the player moves through main menu, chapters, levels and cars, records
 * each step in uiState, and plays a matching camera tween on cam. GlobalManager's game mode picks
 * the branch in most navigation methods: single player loads a scene, local multiplayer opens the
 * Bluetooth peer panel, and online play opens the Photon lobby panel. One dialog prefab, created
 * in Start, is refilled by many methods, with ShowDialogPanel and HideDialogPanel saving and
 * restoring the state around it. Coroutines fade the black overlay, and orbit-camera helpers
 * capture and share screenshots.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Each value names a screen or mode recorded by SetUIState. Update treats MainMenu specially:
/// Escape opens the quit dialog there and goes back everywhere else. DialogScreen is set while the
/// shared dialog is open.
/// </summary>
public enum UIState
{
    MainMenu,
    ChapterSelection,
    LevelSelection,
    CarSelection,
    CarCustomization,
    CarPausedFreeCam,
    CarMidChase,
    PlayerMidChase,
    CarForceFollow,
    DialogScreen,
    MultiPlayerModeSelection,
    LocalMultiPlayer,
    OnlineMultiPlayer,
    CarOrbitMode,
    OptionsScreen,
    StoreScreen
}

/// <summary>
/// Signature for listeners of onUIStateChange, which SetUIState raises after every assignment.
/// </summary>
public delegate void UIStateHandler();

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first UIManager to run Awake. Most methods call instance.SetUIState, so this must
    /// point at the live manager before Start runs.
    /// </summary>
    public static UIManager instance = null;

    /// <summary>
    /// Awake subscribes OnUIStateChange, so every state change is at least logged.
    /// </summary>
    public event UIStateHandler onUIStateChange;

    /// <summary>
    /// Only SetUIState writes this, which guarantees that listeners of onUIStateChange hear about
    /// every change.
    /// </summary>
    public UIState uiState {get; private set;}

    public UIPanel mainMenu;
    public UIPanel blackPatch;
    public UIPanel chapterSelection;
    public UIPanel levelSelection;
    public UIPanel carSelection;
    public UIPanel carCustomization;
    public UIPanel carOrbit;

    public UIPanel multiPlayerPanel;
    public UIPanel localMultiPlayerPanel;
    public UIPanel onlineMultiPlayerPanel;

    /// <summary>
    /// Target of every iTweenEvent played by AnimateCam and holder of the FreeCamManager read in
    /// Start. CaptureScreenshot resets its camera field of view.
    /// </summary>
    public GameObject cam;

    public UICamera uiCamera;
    public UILabel raceButtonLabel;
    public UIAtlas mainMenuAtlas;
    public Material mainMenuAtlasMat;
    public GameObject levelSelectNextButton;
    /// <summary>
    /// These share, wallpaper, capture and free-cam buttons are switched as a group by
    /// CleanupScreenForScreenshot and ResetAllOrbitCamButtons.
    /// </summary>
    public GameObject facebookShareButton;
    public GameObject twitterhareButton;
    public GameObject wallpaperButton;
    public GameObject captureButton;
    public GameObject freeCamButton;
    public UITopUIPanel uiTopUIPanel;
    public CarStats carStats;
    [HideInInspector]
    public UIState lastState;
    [HideInInspector]
    public Car selectedCar;

    [HideInInspector]
    public GameObject dialogPanel;

    [HideInInspector]
    public DialogManager dialogManger;
    public static byte[] mByteArray;
    public static FileStream mFileStream;
    /// <summary>
    /// Set by CaptureScreenshot to the relative file name (for example "/Screenshot1.jpg"), without
    /// the persistent data path.
    /// </summary>
    public static string mLockScreenImageName;
    public ParticleSystem carPaintSmoke;

    [HideInInspector]
    public FreeCamManager freeCamManager;
    void Awake()
    {
        // The first manager to wake claims the singleton; any later copy destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        onUIStateChange += OnUIStateChange;

        // Creates a GameObject carrying AdAndIAPManager when none is registered, so the later
        // AdAndIAPManager.instance calls in Start and the navigation methods have a manager to
        // reach.
        if (AdAndIAPManager.instance == null)
        {
            GameObject tGo = new GameObject();
            tGo.AddComponent<AdAndIAPManager>();
            tGo.name = "AdAndIAPManager";

        }
        // Time.timeScale persists across scene loads in Unity, so it is reset to
        // PreferenceManager's default each time this scene wakes.
        Time.timeScale = PreferenceManager.defaultTimeScale;

		// When the atlas has no texture, the material assigned in the inspector is given to it so
		// its sprites have something to draw with.
		if ( mainMenuAtlas.texture == null )
		{
			mainMenuAtlas.spriteMaterial = mainMenuAtlasMat;
		}
    }

	// Use this for initialization
	void Start ()
	{
		// Every secondary panel starts hidden so only the main menu shows. The navigation methods
		// later enable exactly the panel each state needs.
		chapterSelection.gameObject.SetActive(false);
		carOrbit.gameObject.SetActive(false);
		levelSelection.gameObject.SetActive(false);
		carSelection.gameObject.SetActive(false);
		carCustomization.gameObject.SetActive(false);

		multiPlayerPanel.gameObject.SetActive( false );
		localMultiPlayerPanel.gameObject.SetActive( false );
		onlineMultiPlayerPanel.gameObject.SetActive( false );

		levelSelectNextButton.SetActive(false);

		SoundManager.instance.playingRaceMusic = false;

		GlobalManager.instance.SetGameState(EGameState.Garage);
		// Records Garage as the game state and MainMenu as the UI state before any redirect below
		// can change it.
		instance.SetUIState(UIState.MainMenu);

		// The overlay stays black for one second, then FadeIntoMainMenu fades it out at 0.02 alpha
		// per frame, which takes roughly 50 frames.
		Invoke("FadeIntoMainMenu", 1.0f);
		// Clears the reference first so LoadDialog's newly created prefab is the only dialog this
		// manager points at.
		dialogPanel = null;
		LoadDialog();
		ShowInputDialogForPlayerName();

		AdAndIAPManager.instance.HideBannerAd();
		AdAndIAPManager.instance.LoadInterstitial();

		// Clears the per-race online bookkeeping so ready flags and player ids from an earlier
		// match are gone when the garage opens.
		PhotonManager.SharedInstance.RaceReadyStatusDict.Clear();
		PhotonManager.SharedInstance.ReadyToRaceOnlineDict.Clear();
		PhotonManager.SharedInstance.PlayerIdDict.Clear();
		PhotonManager.SharedInstance.onlineRaceStarted = false;

		// When a multiplayer game returns here after losing its Bluetooth or Photon connection,
		// LoadSelectedLevel reopens the peer panel or the online lobby that fits the current mode.
		if ( GlobalManager.instance.m_eGameMode != EGameMode.SinglePlayer )
		{
			if ( BluetoothManager.Instance.m_IsConnectionLost || PhotonManager.SharedInstance.m_DisConnectedFromPhoton)
			{
				LoadSelectedLevel();
			}
		}

		// The flag is cleared before it is acted on, so the return to the same room happens only
		// once.
		if(PhotonManager.SharedInstance.continueSamePhotonRoom)
		{
			PhotonManager.SharedInstance.continueSamePhotonRoom = false;
			BackToPhotonRoomFromGame();
		}
		freeCamManager = cam.GetComponent<FreeCamManager>();

		// Background music starts only when the garage-music flag is off and the static
		// isGameMusicPlaying flag is on. The flag is set first so a second Start does not restart
		// the track.
		if(!SoundManager.instance.playingGarageMusic && SoundManager.isGameMusicPlaying)
		{
			SoundManager.instance.playingGarageMusic = true;
			SoundManager.instance.PlayBGMusic();
		}
		// Each redirect flag is consumed once. If both are set, car customization opens first and
		// chapter selection is applied after it.
		if(Game.redirctToCarCustomization)
			{
				Game.redirctToCarCustomization = false;
				LoadCarCustomization();
			}
		if(Game.redirctToChapterSelection)
		{
			Game.redirctToChapterSelection = false;
			LoadChapters();
		}
	}
	void ShowInputDialogForPlayerName()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so the name-input prefab appears on
		// first launch and keeps appearing until something sets PlayerNameSetOnce to non-zero.
		if(PlayerPrefs.GetInt("PlayerNameSetOnce") == 0)
		{
			NGUITools.AddChild(uiCamera.gameObject, (GameObject)Resources.Load("UIPrefabs/PlayerNameInputField"));
		}
	}
	public void LoadDialog()
	{
		// Creates the dialog prefab under the UI camera and puts it on layer 5, Unity's built-in
		// UI layer. It starts hidden, and the show methods fill it in later.
		dialogPanel =  NGUITools.AddChild(uiCamera.gameObject, (GameObject)Resources.Load("UIPrefabs/Dialog"));
		dialogManger = dialogPanel.GetComponent<DialogManager>();
		dialogPanel.layer = 5;
		dialogPanel.SetActive(false);
	}

	public void ShowDialogPanel()
	{
		// When a dialog is already open it is closed first, so lastState keeps the pre-dialog
		// screen. For example, from CarSelection, the first dialog saves CarSelection; a second
		// dialog restores CarSelection and saves it again instead of saving DialogScreen.
		if(uiState == UIState.DialogScreen)
		{
			HideDialogPanel();
		}

		lastState = uiState;
		SetUIState(UIState.DialogScreen);
        if (dialogPanel)
        {
            dialogPanel.SetActive(true);
        }
		// The banner ad appears with dialogs in every mode except online multiplayer.
		if(GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
		{
			AdAndIAPManager.instance.ShowBannerAd();
		}
	}
	public void HideDialogPanel()
	{
		// Restores whatever ShowDialogPanel or LoadSelectedLevel stored in lastState, then hides
		// the dialog and the banner ad unconditionally.
		SetUIState(lastState);
        if (dialogPanel)
		{
			dialogPanel.SetActive(false);
		}
		AdAndIAPManager.instance.HideBannerAd();
	}

	private void FadeIntoMainMenu()
	{
		// Called by name through Invoke from Start.
		StartCoroutine(BlackPatchFadeOut(blackPatch, 0.02f));
	}

	private void OnUIStateChange()
	{
		Debug.Log("UI STATE At :" + uiState);
	}

	public void SetUIState(UIState uiState)
	{
		// The property is assigned before listeners are notified, so any handler that reads
		// uiState sees the new value.
		this.uiState = uiState;

		if(onUIStateChange != null)
			onUIStateChange();
	}

	/// <summary>
	/// Both branches play MmToChapters and show chapter selection. Single player hides the main
	/// menu, while other modes hide the multiplayer mode panel they came from. The banner ad is
	/// shown either way.
	/// </summary>
	public void LoadChapters()
	{

		// Play on the main menu is single player, whichever mode was chosen before.
		if( mainMenu.gameObject.activeSelf )
			GlobalManager.instance.SetGameMode(EGameMode.SinglePlayer);
		AdAndIAPManager.instance.ShowBannerAd();
		if( GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer )
		{
			AnimateCam("MmToChapters");
			chapterSelection.gameObject.SetActive(true);

			mainMenu.gameObject.SetActive(false);
			instance.SetUIState(UIState.ChapterSelection);
		}
		else
		{
			AnimateCam("MmToChapters");
			chapterSelection.gameObject.SetActive(true);

			multiPlayerPanel.gameObject.SetActive( false );
			instance.SetUIState(UIState.ChapterSelection);
		}
	}

	/// <summary>
	/// Leaves the game mode unchanged; the multiplayer panel's own buttons decide which mode
	/// follows.
	/// </summary>
	public void LoadMultiPlayerPanel()
	{
		AdAndIAPManager.instance.ShowBannerAd();
		multiPlayerPanel.gameObject.SetActive(true);
		mainMenu.gameObject.SetActive(false);

		instance.SetUIState(UIState.MultiPlayerModeSelection);
	}

	/// <summary>
	/// Online play skips chapters and levels and goes straight to car selection. The race button is
	/// relabelled so that it leads to the lobby.
	/// </summary>
	public void LoadOnlineMultiPlayerPanel()
	{
		AdAndIAPManager.instance.HideBannerAd();
		AnimateCam("LvToCars");
		carSelection.gameObject.SetActive(true);
		carStats.UpdateCarStats();
		raceButtonLabel.text = "GO TO LOBBY";
		multiPlayerPanel.gameObject.SetActive( false );
		instance.SetUIState(UIState.CarSelection);
	}

	/// <summary>
	/// The clicked object must carry a Chapter component. Its chapterNo becomes
	/// PreferenceManager.selectedChapter, which LoadSelectedLevel later logs.
	/// </summary>
	public void LoadLevelSelection(GameObject go)
	{
		int chapterNo = go.GetComponent<Chapter>().chapterNo;
		PreferenceManager.selectedChapter = chapterNo;
		AnimateCam("ChToLevels");
		levelSelection.gameObject.SetActive(true);
		chapterSelection.gameObject.SetActive(false);
		instance.SetUIState(UIState.LevelSelection);
	}

	/// <summary>
	/// uiState becomes CarCustomization whether the player arrives from the main menu or from car
	/// selection, since both panels are hidden here.
	/// </summary>
	public void LoadCarCustomization() 
	{
		mainMenu.gameObject.SetActive(false);
		carSelection.gameObject.SetActive(false);
		carCustomization.gameObject.SetActive(true);
		instance.SetUIState(UIState.CarCustomization);
		AdAndIAPManager.instance.HideBannerAd();
	}

	/// <summary>
	/// Swaps car selection for the orbit panel without changing uiState. ResetAllOrbitCamButtons
	/// leaves capture hidden and the share, wallpaper and free-cam buttons visible.
	/// </summary>
	public void EnterOrbitCam()
	{
		carSelection.gameObject.SetActive(false);
		carOrbit.gameObject.SetActive(true);
		AdAndIAPManager.instance.HideBannerAd();
		captureButton.SetActive(false);
		freeCamButton.SetActive(true);

		ResetAllOrbitCamButtons();
	}
	public void EnterCarCustomizationOrbitCam()
	{
		carCustomization.gameObject.SetActive(false);
		AdAndIAPManager.instance.HideBannerAd();

	}
	public void ExitOrbitCam()
	{
		// RotateScreen forces portrait for a capture, so leaving orbit mode gives rotation back to
		// the device.
		Screen.orientation = ScreenOrientation.AutoRotation;
		carSelection.gameObject.SetActive(true);
		carOrbit.gameObject.SetActive(false);
		AdAndIAPManager.instance.HideBannerAd();

	}


	public void ExitCarCustomizationOrbitCam()
	{
		// Same as ExitOrbitCam, but returns to the customization panel instead of car selection.
		Screen.orientation = ScreenOrientation.AutoRotation;
		carCustomization.gameObject.SetActive(true);
		carOrbit.gameObject.SetActive(false);
		AdAndIAPManager.instance.HideBannerAd();
	}

	public void SelectLevel(int levelNumber, bool isLocked)
    {
        // A locked level is accepted only when Game.isGod is set. Otherwise the next button is
        // hidden and nothing else changes.
        if(!isLocked || Game.isGod)
        {
            AdAndIAPManager.instance.HideBannerAd();
            PreferenceManager.selectedLevel = levelNumber;
            // Local multiplayer goes straight to LoadSelectedLevel and skips car selection; every
            // other mode continues to SelectCar.
            if( GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer )
            {
                LoadSelectedLevel();
            }
            else
            {
                SelectCar();
            }
        }
        else
        {
            levelSelectNextButton.SetActive(false);
        }
    }

	/// <summary>
	/// Shows car selection and sets the race button text from the game mode: RACE for single
	/// player, NEXT for local multiplayer, and GO TO LOBBY for any other mode.
	/// </summary>
	public void SelectCar()
	{
		AdAndIAPManager.instance.HideBannerAd();
		AnimateCam("LvToCars");
		carSelection.gameObject.SetActive(true);
		levelSelection.gameObject.SetActive(false);
		 carStats.UpdateCarStats();
		instance.SetUIState(UIState.CarSelection);
		if( GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer )
		{
			raceButtonLabel.text = "RACE";
		}
		else if( GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer )
		{
			raceButtonLabel.text = "NEXT";
		}
		else
		{
			raceButtonLabel.text = "GO TO LOBBY";
		}
	}

	/// <summary>
	/// Like SelectCar, but also hides the multiplayer mode panel, and it relabels the race button
	/// only for the three named modes.
	/// </summary>
	public void LoadCarSelection()
	{
		AdAndIAPManager.instance.HideBannerAd();
		AnimateCam("LvToCars");
		carSelection.gameObject.SetActive(true);
        levelSelection.gameObject.SetActive(false);
		 multiPlayerPanel.gameObject.SetActive( false );
		carStats.UpdateCarStats();
		instance.SetUIState(UIState.CarSelection);
		if( GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer )
		{
			raceButtonLabel.text = "RACE";
		}
		else if( GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer )
		{
			raceButtonLabel.text = "NEXT";
		}
		else if( GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer )
		{
			raceButtonLabel.text = "GO TO LOBBY";
		}
	}

	public void LoadSelectedLevel()
	{
		AdAndIAPManager.instance.HideBannerAd();
		// Writes PlayerPrefs to disk before any scene change so choices made in the garage survive
		// the load.
		PlayerPrefs.Save();
		if(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			// The overlay is set fully opaque and shown so the scene switch happens behind black.
			blackPatch.alpha = 1.0f;
			blackPatch.gameObject.SetActive(true);
			
			if(PreferenceManager.showTutorial)
			{
				Application.LoadLevel("TutorialScene");
			}
			else
			{
				// Logs the chosen car, level and chapter as strings with the launch event, then
				// loads LoadingScene asynchronously.
				Dictionary<string, string> tInfo = new Dictionary<string, string>();
				tInfo.Add("Selected Car", PreferenceManager.SelectedCar);
				tInfo.Add("Selected Level", PreferenceManager.selectedLevel.ToString());
				tInfo.Add("Selected Chapter", PreferenceManager.selectedChapter.ToString());
				AdAndIAPManager.instance.LogFlurryEvent("Level Launched", tInfo);
				Application.LoadLevelAsync("LoadingScene");
				AdAndIAPManager.instance.ShowBannerAd();
			}
		}
		else if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			// lastState is set as well as uiState, so a dialog opened on the peer panel returns to
			// LocalMultiPlayer when it closes.
			lastState = UIState.LocalMultiPlayer;
			instance.SetUIState(UIState.LocalMultiPlayer);
            carSelection.gameObject.SetActive(false);
            chapterSelection.gameObject.SetActive(false);
			levelSelection.gameObject.SetActive(false);
			localMultiPlayerPanel.gameObject.SetActive( true );
			mainMenu.gameObject.SetActive(false);
            if( BluetoothManager.Instance.m_IsConnectionLost )
            {
                AnimateCam("LvToCars");
            }
			// Without an established Bluetooth link, the peer panel is cleared and a new search
			// starts. A connected host instead signals that it is ready.
			if ( !BluetoothManager.Instance.IsConnectionEstablished )
			{
                    UILocalMultiPlayer ui = localMultiPlayerPanel.GetComponent<UILocalMultiPlayer>();
					ui.CleanUpLocalMultiplayerScreen();
					ui.FindPeers();
			}
			if( BluetoothManager.Instance.IsConnectionEstablished && BluetoothManager.Instance.IsHost )
			{
				BluetoothManager.Instance.HostIsReady();
			}
		}
		else
		{
			AnimateCam("LvToCars");
            carSelection.gameObject.SetActive(false);
            chapterSelection.gameObject.SetActive(false);
			levelSelection.gameObject.SetActive(false);
			mainMenu.gameObject.SetActive(false);
			carSelection.gameObject.SetActive(false);
			onlineMultiPlayerPanel.gameObject.SetActive( true );
			// The PhotonManager comes from the online panel's UIOnlineMultiPlayer component. It is
			// enabled before connecting, and the whole step is skipped when none is assigned.
			PhotonManager mPhotonManager = onlineMultiPlayerPanel.GetComponent<UIOnlineMultiPlayer>().photonManager;
			if( mPhotonManager )
			{
				mPhotonManager.enabled = true;
				mPhotonManager.ConnectToPhoton();
			}
			instance.SetUIState(UIState.OnlineMultiPlayer);
        }
    }

	/// <summary>
	/// Fills the shared dialog with a hint for the current multiplayer mode. The callback field
	/// names HideDialogPanel, and objectToNotify points at this manager so OK simply closes the
	/// dialog.
	/// </summary>
	void ShowProceedDialog()
	{
		UIManager uiManager = instance;
		DialogManager dialogManger = uiManager.dialogManger;
		uiManager.ShowDialogPanel();
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			dialogManger.headerLabel.text = "PLEASE FIND PEERS";
			dialogManger.descriptionLabel.text = "CLICK ON FIND PEERS BUTTON TO LOOK FOR OTHER PLAYERS NEARBY";
			dialogManger.HideAllDialogContents();
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.descriptionLabel.gameObject.SetActive(true);
			dialogManger.okButton.SetActive(true);
			dialogManger.okbuttonFunction = "HideDialogPanel";
			dialogManger.objectToNotify = gameObject;
		
		}
		else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			dialogManger.headerLabel.text = "PLEASE JOIN A GAME ROOM";
			dialogManger.descriptionLabel.text = "CLICK ON JOIN RANDOM ROOM BUTTON TO PROCEED FROM LOBBY";
			dialogManger.HideAllDialogContents();
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.descriptionLabel.gameObject.SetActive(true);
			dialogManger.okButton.SetActive(true);
			dialogManger.okbuttonFunction = "HideDialogPanel";
			dialogManger.objectToNotify = gameObject;
		}
	}
	/// <summary>
	/// Reopens the online lobby panel without reconnecting and asks
	/// UIOnlineMultiPlayer.SharedInstance to continue in the room it already has.
	/// </summary>
	public void BackToPhotonRoomFromGame()
	{
		carSelection.gameObject.SetActive(false);
		chapterSelection.gameObject.SetActive(false);
		levelSelection.gameObject.SetActive(false);
		mainMenu.gameObject.SetActive(false);
		carSelection.gameObject.SetActive(false);
		onlineMultiPlayerPanel.gameObject.SetActive( true );
		instance.SetUIState(UIState.OnlineMultiPlayer);
		UIOnlineMultiPlayer.SharedInstance.ContinueInSameRoom();
		PhotonManager mPhotonManager = onlineMultiPlayerPanel.GetComponent<UIOnlineMultiPlayer>().photonManager;
		if( mPhotonManager )
		{
		}
	}
	void AnimateCam(string eventName)
	{
		// Any tween still running on cam is paused first so the new event does not compete with
		// it. Each event name must exist as an iTweenEvent on cam.
		iTween.Pause(cam);
		iTweenEvent.GetEvent(cam, eventName).Play();
	}

	public void ReadChapterData(JSONReaderWriter jInstance)
	{
		// Only logs the number of entries in chapterABDataHolder.
		Debug.Log("Num : " + jInstance.chapterABDataHolder.Length);
	}

	public void BackToCarSelection()
	{
		AdAndIAPManager.instance.HideBannerAd();
		// The custom colour picker and orbit panel are closed first because car customization and
		// orbit mode both return through this method.
		carCustomization.GetComponent<UICarCustomization>().HideCustomColorPicker();
		carOrbit.gameObject.SetActive(false);
		if(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			raceButtonLabel.text = "RACE";
			carCustomization.gameObject.SetActive(false);
			carSelection.gameObject.SetActive(true);
            instance.SetUIState(UIState.CarSelection);
		}
		else if( GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer )
		{
			raceButtonLabel.text = "NEXT";
			localMultiPlayerPanel.gameObject.SetActive(false);
			carCustomization.gameObject.SetActive(false);
			carSelection.gameObject.SetActive(true);
            instance.SetUIState(UIState.CarSelection);
		}
		else
		{
		raceButtonLabel.text = "GO TO LOBBY";
			// While in a Photon room, the player must confirm leaving. Yes calls LeaveCurrentRoom
			// on the online panel and No closes the dialog. Outside a room, the method disconnects
			// and returns to car selection directly.
			if(PhotonManager.SharedInstance.IsinRoom())
			{
				UIManager uiManager = instance;
				DialogManager dialogManger = uiManager.dialogManger;
				uiManager.ShowDialogPanel();
				dialogManger.headerLabel.text = " LEAVE ROOM";
				dialogManger.descriptionLabel.text = "ARE YOU SURE YOU WANT TO LEAVE THE ROOM ?";
				dialogManger.HideAllDialogContents();
				dialogManger.headerLabel.gameObject.SetActive(true);
				dialogManger.descriptionLabel.gameObject.SetActive(true);
				dialogManger.yesButton.SetActive(true);
				dialogManger.noButton.SetActive(true);
				dialogManger.nobuttonFunction = "HideDialogPanel";
				dialogManger.yesbuttonFunction = "LeaveCurrentRoom";
				dialogManger.objectToNotify = onlineMultiPlayerPanel.gameObject;
			}
			else
			{
				PhotonManager.SharedInstance.DisconnectFromPhoton();
				instance.HideDialogPanel();
				onlineMultiPlayerPanel.gameObject.SetActive(false);
				carCustomization.gameObject.SetActive(false);
				carSelection.gameObject.SetActive(true);
                instance.SetUIState(UIState.CarSelection);
			}
		}
	}

	public void BackToLevelSelection()
	{
		// Restores the car that was selected before browsing; the CarSelection component sits on
		// the car selection panel's parent.
		carSelection.transform.parent.GetComponent<CarSelection>().RevertToSelectedCar();
        carOrbit.gameObject.SetActive(false);
		if(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			AnimateCam("CarsToLevels");
			levelSelection.gameObject.SetActive(true);
			carSelection.gameObject.SetActive(false);
			instance.SetUIState(UIState.LevelSelection);
			AdAndIAPManager.instance.ShowBannerAd();
		}
		else if( GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer )
		{
			AnimateCam("ChtoMainMenu");
			localMultiPlayerPanel.gameObject.SetActive(false);
			carSelection.gameObject.SetActive(false);
			mainMenu.gameObject.SetActive(true);
			instance.SetUIState(UIState.MainMenu);
			AdAndIAPManager.instance.HideBannerAd();
		}
		else
		{
			AnimateCam("ChtoMainMenu");
			carSelection.gameObject.SetActive(false);
			multiPlayerPanel.gameObject.SetActive( false );
			mainMenu.gameObject.SetActive(true);
			instance.SetUIState(UIState.MainMenu);
			AdAndIAPManager.instance.HideBannerAd();
		}
	}

	public void BackToChapterSelection()
	{
        AdAndIAPManager.instance.ShowBannerAd();
        AnimateCam("LvToChapters");
		chapterSelection.gameObject.SetActive(true);
		levelSelection.gameObject.SetActive(false);
		carOrbit.gameObject.SetActive(false);
		instance.SetUIState(UIState.ChapterSelection);
	}

	/// <summary>
	/// Single player and online play return to the main menu with every garage panel hidden. Local
	/// multiplayer returns to the peer panel and asks BluetoothManager for its chapter page. The
	/// last branch handles any other mode value.
	/// </summary>
	public void BackToMainMenu()
	{
		AdAndIAPManager.instance.HideBannerAd();
		if(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			AnimateCam("ChtoMainMenu");
			mainMenu.gameObject.SetActive(true);
			chapterSelection.gameObject.SetActive(false);
			carSelection.gameObject.SetActive(false);
			chapterSelection.gameObject.SetActive(false);
			levelSelection.gameObject.SetActive(false);
			carCustomization.gameObject.SetActive(false);
			carOrbit.gameObject.SetActive(false);
			instance.SetUIState(UIState.MainMenu);
		}
		else if( GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer )
		{
            AnimateCam("LvToCars");
            carSelection.gameObject.SetActive(true);
            chapterSelection.gameObject.SetActive(false);
            localMultiPlayerPanel.gameObject.SetActive(true);
            multiPlayerPanel.gameObject.SetActive(false);
            levelSelection.gameObject.SetActive(false);
            carSelection.gameObject.SetActive(false);
            BluetoothManager.Instance.ShowSelectChapterPage();
            instance.SetUIState(UIState.LocalMultiPlayer);
        }
		else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			multiPlayerPanel.gameObject.SetActive(false);
			onlineMultiPlayerPanel.gameObject.SetActive( false );
			mainMenu.gameObject.SetActive(true);
			instance.SetUIState(UIState.MainMenu);
            chapterSelection.gameObject.SetActive(false);
			carSelection.gameObject.SetActive(false);
			chapterSelection.gameObject.SetActive(false);
			levelSelection.gameObject.SetActive(false);
			carCustomization.gameObject.SetActive(false);
			carOrbit.gameObject.SetActive(false);
		}
		else
		{
			instance.SetUIState(UIState.MainMenu);
			AnimateCam("ChtoMainMenu");
			multiPlayerPanel.gameObject.SetActive(false);
			onlineMultiPlayerPanel.gameObject.SetActive( false );
			carSelection.gameObject.SetActive(false);

			mainMenu.gameObject.SetActive(true);
			chapterSelection.gameObject.SetActive(false);
			chapterSelection.gameObject.SetActive(false);
			levelSelection.gameObject.SetActive(false);
			carCustomization.gameObject.SetActive(false);
			carOrbit.gameObject.SetActive(false);
		}
	}

	public void QuitGame()
	{
		// Opening the dialog first saves the current state. Yes calls Quit on this object and No
		// calls HideDialogPanel.
		ShowDialogPanel();
		dialogManger.headerLabel.text = "QUIT CONFIRMATION";
		dialogManger.descriptionLabel.text = "ARE YOU SURE YOU WANT TO QUIT ?";
		dialogManger.HideAllDialogContents();
		dialogManger.headerLabel.gameObject.SetActive(true);
		dialogManger.descriptionLabel.gameObject.SetActive(true);
		dialogManger.yesButton.SetActive(true);
		dialogManger.noButton.SetActive(true);
		// Refreshes the dialog's UIPanel so the widgets just enabled are redrawn this frame.
		dialogManger.GetComponent<UIPanel>().Refresh();
		dialogManger.objectToNotify = gameObject;
		dialogManger.yesbuttonFunction = "Quit";
		dialogManger.nobuttonFunction = "HideDialogPanel";
	}

	public void ToggleFreeCam()
	{
		freeCamManager.ToggleFreeCam();
	}

	public void Quit()
	{
		// Logs the quit event before Application.Quit, because nothing after the quit call is
		// guaranteed to run.
		AdAndIAPManager.instance.LogFlurryEvent("Quit Game From Garage");

		Debug.Log("Quit");
		Application.Quit();
	}

	/// <summary>
	/// Prepares an orbit-mode capture: it forces portrait, hides every orbit button, then shows
	/// only the capture button and refreshes the orbit panel.
	/// </summary>
	void RotateScreen()
	{
		Screen.orientation = ScreenOrientation.Portrait;
		CleanupScreenForScreenshot();
		captureButton.SetActive(true);
		carOrbit.Refresh();
	}

	void CaptureScreenshot()
	{
		// Alternates the wallpaper file between two names. A stored ID of 1 becomes 2, so the
		// capture is written to /Screenshot2.jpg; on the next call 2 becomes 1, which gives
		// /Screenshot1.jpg.
		int wallpaperID = PreferenceManager.lockScreenWallpaperID;

		if(wallpaperID == 1)
		{
			wallpaperID += 1;
		}
		else
		{
			wallpaperID -= 1;
		}

	
		AdAndIAPManager.instance.LogFlurryEvent("Set Car as wallpaper");
		// The capture button is hidden before the call so it does not appear in the image.
		// Application.CaptureScreenshot writes the file at the end of the frame.
		captureButton.SetActive(false);
		string fileName = "/Screenshot" + wallpaperID + ".jpg";
		string filePath = Application.persistentDataPath + fileName;
		mLockScreenImageName = fileName;

	   Application.CaptureScreenshot(filePath);
	   
		// Restores the normal view: field of view 60, automatic rotation, orbit buttons back after
		// 0.5 s, and TriggerSetWallpaper invoked after 3 s.
		cam.camera.fieldOfView = 60.0f;
		Screen.orientation = ScreenOrientation.AutoRotation;
		Invoke("ResetAllOrbitCamButtons", 0.5f);
		Invoke("TriggerSetWallpaper", 3.0f);
		PreferenceManager.lockScreenWallpaperID = wallpaperID;
	}
	void TriggerSetWallpaper()
	{
	}
	IEnumerator GrabScreenshot()
	{
		// Waits for the end of the frame, then only logs the wallpaper event.
		yield return new WaitForEndOfFrame();
		AdAndIAPManager.instance.LogFlurryEvent("Set Car as wallpaper");
	}
	void ShareScreenshotOnFacebook()
	{
		// Only runs with a network connection. It shows a loading dialog, stores rendered JPG
		// bytes on FacebookManager for a photo share, and starts the login. Without a connection
		// nothing happens.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			DialogManager dialogManger = this.dialogManger;
			ShowDialogPanel();
			dialogManger.headerLabel.text = "PLEASE WAIT";
			dialogManger.loadingLabel.text = "PREPARING SCREENSHOT TO UPLOAD";
			dialogManger.HideAllDialogContents();
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.loadingLabel.gameObject.SetActive(true);
			dialogManger.loaderSprite.SetActive(true);
			FacebookManager.isPhotoShare = true;
			FacebookManager.screenshot = RenderScreenshot();
			FacebookManager.SharedInstance.Login();
		}
		else
		{
		
		}	
	}
	
	void ShareScreenshotOnTwitter()
	{

		// Same flow as the Facebook share, with the bytes and photo flag handed to TwitterManager.
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			DialogManager dialogManger = this.dialogManger;
			ShowDialogPanel();
			dialogManger.headerLabel.text = "PLEASE WAIT";
			dialogManger.loadingLabel.text = "PREPARING SCREENSHOT TO UPLOAD";
			dialogManger.HideAllDialogContents();
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.loadingLabel.gameObject.SetActive(true);
			dialogManger.loaderSprite.SetActive(true);
			TwitterManager.isPhotoShare = true;
			TwitterManager.screenshot = RenderScreenshot();
			TwitterManager.SharedInstance.Login();
		}
		else
		{
			
		}	
	}
	
	public byte[] RenderScreenshot()
	{
		// Renders at twice the screen size; a 1280x720 screen produces a 2560x1440 image with a
		// 24-bit depth buffer.
		int width = Screen.width * 2;
		int height = Screen.height * 2;
		RenderTexture renderTexture = new RenderTexture(width, height,24);
		Camera.main.targetTexture = renderTexture;
		
		Texture2D screenShotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
		Camera.main.Render();
		
		// ReadPixels copies from RenderTexture.active, so the render texture must be active after
		// Camera.main renders into it and before the read.
		RenderTexture.active = renderTexture;
		screenShotTexture.ReadPixels(new Rect(0,0,width,height), 0, 0);

		// The camera target and active texture are cleared before the render texture is destroyed,
		// so later frames draw to the screen again. Both textures are freed once the JPG bytes
		// exist.
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renderTexture);
		byte[] bytes = screenShotTexture.EncodeToJPG();
		Destroy(screenShotTexture);
		return bytes;
	}
	
	public void CleanupScreenForScreenshot()
	{
		facebookShareButton.SetActive(false);
		twitterhareButton.SetActive(false);
		wallpaperButton.SetActive(false);
		captureButton.SetActive(false);
		freeCamButton.SetActive(false);
		
	}
	public void ResetAllOrbitCamButtons()
	{
		captureButton.SetActive(false);
		freeCamButton.SetActive(true);
		facebookShareButton.SetActive(true);
		twitterhareButton.SetActive(true);
		wallpaperButton.SetActive(true);
	}

	public void PurchaseCustomColorPalette()
	{
		// The palette costs 15000. A balance of 20000 drops to 5000, the cash label is refreshed,
		// and the colour picker opens.
		if(PreferenceManager.bankBalance >= 15000)
		{
			PreferenceManager.bankBalance -= 15000;
			UITopUIPanel.UpdateCashLabel();
			HideDialogPanel();
			PreferenceManager.customcolorPalletPurchased = true;
			carCustomization.GetComponent<UICarCustomization>().ShowCustomColorPicker();
		}
		else
		{
			// The current dialog is closed first so that the insufficient-funds dialog saves the
			// pre-dialog state, not DialogScreen.
			HideDialogPanel();
			DialogManager dialogManger = this.dialogManger;
			ShowDialogPanel();
			dialogManger.headerLabel.text = "UNLOCK CUSTOM COLOR PALETTE";
			dialogManger.descriptionLabel.text = "YOU DO NOT HAVE ENOUGH MONEY TO UNLOCK CUSTOM COLOR PALETTE!";
			dialogManger.HideAllDialogContents();
			dialogManger.headerLabel.gameObject.SetActive(true);
			dialogManger.descriptionLabel.gameObject.SetActive(true);
			dialogManger.okButton.SetActive(true);
			dialogManger.okbuttonFunction = "HideDialogPanel";
			dialogManger.objectToNotify = gameObject;
		}
	}
	void Update()
	{
		// Escape also carries the Android back button. On the main menu it asks to quit; on any
		// other screen the top panel handles back navigation.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(uiState == UIState.MainMenu)
			QuitGame();
			else
			uiTopUIPanel.UIBackButtonPressed();
		}
	}

	public IEnumerator BlackPatchFadeIn(UIPanel panel, float speed)
	{
		// Raises the panel's alpha by speed once per frame, yielding after each step, starting
		// from transparent with the panel enabled.
		panel.alpha = 0.0f;
		panel.gameObject.SetActive(true);
		while(panel.alpha <= 1.0f)
		{
			panel.alpha += speed;
			yield return null;

			if(panel.alpha == 1.0f)
				yield break;
		}
	}

	public IEnumerator BlackPatchFadeOut(UIPanel panel, float speed)
	{
		// Mirror of BlackPatchFadeIn. It lowers alpha by speed each frame and disables the panel
		// when alpha equals 0.
		panel.alpha = 1.0f;
		while(panel.alpha >= 0.0f)
		{
			panel.alpha -= speed;
			yield return null;	
			
			if(panel.alpha == 0.0f)
			{
				panel.gameObject.SetActive(false);
				yield break;
			}
		}
		
	}
	
	/// <summary>
	/// Fades the overlay to black, holds for half a second, then starts OpenEyes to fade it back
	/// out.
	/// </summary>
	public IEnumerator BlickEyes(float speed)
	{
		blackPatch.alpha = 0.0f;
		blackPatch.gameObject.SetActive(true);
		while(blackPatch.alpha <= 1.0f)
		{
			blackPatch.alpha += speed;
			yield return null;

			if(blackPatch.alpha == 1.0f)
			{
				// The overlay is held black for 0.5 s, then OpenEyes fades it back at a fixed 0.04
				// per frame whatever speed was passed in.
				yield return new WaitForSeconds(0.5f);
				StartCoroutine(OpenEyes(0.04f));
				yield break;
			}
		}
	}

	/// <summary>
	/// Lowers the overlay's alpha from 1 by speed per frame and disables it at 0. At 0.04 that
	/// takes 25 frames.
	/// </summary>
	public IEnumerator OpenEyes(float speed)
	{
		blackPatch.alpha = 1.0f;
		while(blackPatch.alpha >= 0.0f)
		{
			blackPatch.alpha -= speed;
			yield return null;	
			
			if(blackPatch.alpha == 0.0f)
			{
				blackPatch.gameObject.SetActive(false);
				yield break;
			}
		}
	}

	public void RateThisApp()
	{
		// Opens the game's store listing through a market: scheme URL, which the Android store app
		// handles.
		Application.OpenURL("market://details?id=car.racing.highonfuel");
	}

    public void LogOutFromFBAndTwitter()
    {
    }
}
