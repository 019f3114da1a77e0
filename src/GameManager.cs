using UnityEngine;
using RacingGameKit;// for accessing Racing Game Kit classes and functions
using System;// for accessing helper functions such as string compare
public delegate void InGameStateChangeHandler();
public class GameManager : MonoBehaviour {
	//Singleton library so to access this class anywhere 
	//Sample Usage :  GameManager.instance.DoSomething();
	// Where 'DoSomething' is user defined function 
	//			  or GameManager.instance.m_something;
	// Where 'm_something' is user defined variable
	public static GameManager instance = null;
	public bool isTouchControl = false;
	public event InGameStateChangeHandler eventOnInGameStateChange;
	public event InGameStateChangeHandler eventOnRaceStart;
	[HideInInspector]
	public EInGameState m_eInGameState {get; private set;}
	/// <summary>
	/// Handlers run synchronously inside this call, so a handler that sets a new state re-enters
	/// here before the outer call returns; the chain PrepareRace to ActivateRace runs in one call.
	/// </summary>
	public void SetInGameState(EInGameState a_eInGameState){
		this.m_eInGameState = a_eInGameState;
		if(eventOnInGameStateChange != null){
			eventOnInGameStateChange();
		}
	}
	public Camera proFlareCamera;
	private GameObject m_goRaceToActivate;
	private string m_sRaceName;
	private CarDownloadManager m_CarDownloadManager;
	private Transform m_CarSpawnPoint;
	EnableRaceComponents enableRaceComponents;
	[HideInInspector]
	public UIGameSceneHUD uiGameSceneHUD;
	/// <summary>
	/// Instance checks run before anything else, but a duplicate that calls Destroy still runs the
	/// rest of Awake this frame, including the handler subscription and time scale change.
	/// </summary>
	void Awake(){
		AdAndIAPManager.instance.HideBannerAd ();
		//check to see if an instance exists
		if(instance == null){
			instance = this; 
		}else if(instance != this){//Destroy Self to prevent multiple instances
			Destroy(gameObject); 
		}
		
		// Lookup by string name returns null if no CarDownloadManager component is on this object.
		m_CarDownloadManager = GetComponent("CarDownloadManager") as CarDownloadManager;
		
		//to find out currently selected track
		
		m_sRaceName = "Race" + PreferenceManager.selectedLevel.ToString ();
		m_goRaceToActivate = GameObject.Find (m_sRaceName);
		
		if (m_goRaceToActivate) {
			enableRaceComponents = m_goRaceToActivate.GetComponent<EnableRaceComponents>();
		}
		
		eventOnInGameStateChange+=HandleEventOnInGameStateChange;
		
		// Time scale is reset on every race scene load so a value left over from a pause or
		// slow-motion does not carry in.
		Time.timeScale = PreferenceManager.defaultTimeScale;
		isTouchControl = PreferenceManager.isTouchControl;
		
		//will enable flares when camera view_2 is active
		proFlareCamera.enabled=false;
	}
	
	
	public void ShowProFlares()
	{
		proFlareCamera.enabled=true;
	}
	
	/// <summary>
	/// Each state here advances itself, so PrepareRace set from Start walks straight to
	/// ActivateRace; StartRace fires eventOnRaceStart and then moves on to RaceGoingOn.
	/// </summary>
	void HandleEventOnInGameStateChange ()
	{
		switch(m_eInGameState){
		case EInGameState.PrepareRace:{
			SetInGameState(EInGameState.ActivateRace);
			break;	
			}
		case EInGameState.ActivateRace:{
			ActivateRace();
			break;	
			}
		case EInGameState.StartRace:{
			if(eventOnRaceStart != null){
				eventOnRaceStart();
			}
			SetInGameState(EInGameState.RaceGoingOn);
			break;	
			}
		case EInGameState.StartOnlineMultiplayerRace:{
			SetInGameState(EInGameState.RaceGoingOn);
			break;
		}
		case EInGameState.RaceGoingOn:{
			break;	
			}
		case EInGameState.RaceFinish:{
			// The finish fly-by plays on the player's car and the other side hears of the finish.
			InGameCameraManager.instance.SetCamera(ECinematicCam.FinishLineCamera);
			InGameCameraManager.instance.finishPointCinematicCam.Init(GameObject.FindGameObjectWithTag("FinishCamPos"));
			if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
				BluetoothManager.Instance.RaceCompleted();
			else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
				PhotonManager.SharedInstance.InformRacerFinishedForOthers(uiGameSceneHUD.raceManager.TimeTotal);
			SetInGameState(EInGameState.RaceResultScreen);
			break;	
			}
		case EInGameState.RaceResultScreen:{
			UILevelEndScreen.instance.ShowLevelEndScreen();
			break;	
			}
	 	}
	}
	
	
	public void ActivateRace()
	{
		enableRaceComponents.EnableComponents ();
	}
	
	
	void Start ()  {
		// Setting PrepareRace triggers ActivateRace at once, so race components are enabled before
		// the music and asset cleanup below.
		SetInGameState(EInGameState.PrepareRace);
		Resources.UnloadUnusedAssets();
		SoundManager.instance.playingGarageMusic = false;
		if (!SoundManager.instance.playingRaceMusic && SoundManager.isGameMusicPlaying){
			SoundManager.instance.PlayBGMusic();
			SoundManager.instance.playingRaceMusic = true;
		}
	}


	/// <summary>
	/// Only acts in online multiplayer; in other modes this call does nothing, including no scene
	/// load.
	/// </summary>
	public void DisconnectFromPhotonAndGoBackToGarage (){
		if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer){
			PhotonManager.SharedInstance.DisconnectFromPhoton();
			// These flags tell LoadingScene that Photon is already disconnected, so it does not
			// disconnect a second time.
			PhotonManager.SharedInstance.m_DisConnectedFromPhoton = true;
			PhotonManager.SharedInstance.m_onJoinedRoomCalled = false;
			Application.LoadLevelAsync("LoadingScene");
		}
	}
}
