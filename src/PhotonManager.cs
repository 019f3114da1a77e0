/*
 * Runs the Photon side of online multiplayer races: it connects, joins or creates rooms, picks and
 * broadcasts the level, and coordinates the race start across clients through RPCs. One instance
 * survives scene loads through SharedInstance. The master client tracks readiness in
 * RaceReadyStatusDict and ReadyToRaceOnlineDict. Update then invokes StartOnlineRaceCounting on
 * all clients once every player has reported, or after a 40-second wait. That RPC registers remote
 * players as racers and fills PlayerIdDict, which the finish and disconnect handlers later use to
 * find racers. Dialogs go through DialogManager, which is given a method name and this game object
 * to call back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonManager : Photon.MonoBehaviour
{

	// Connection state
	bool IsGameStarted = false;

	RaceCoordinator RaceActivator;
	/// <summary>
	/// Room size the master must reach before CheckForMinPlayers sets IsGameStarted.
	/// </summary>
	public int MinPlayers = 1;
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves.
	/// </summary>
	public static PhotonManager SharedInstance = null;

	/// <summary>
	/// Raised at end of frame by the StartRace coroutine and consumed by Update only once the game
	/// state is InGame.
	/// </summary>
	public bool m_CanStartRace = false;
	/// <summary>
	/// Set by RestartMyGame; Update then loads LoadingScene asynchronously and clears it, so the
	/// load starts on the next frame.
	/// </summary>
	bool m_CanLoadLevel = false;
	public bool m_DisConnectedFromPhoton = false;

	/// <summary>
	/// Lowest chapter count among all room members, computed on the master in GetChapterCount.
	/// </summary>
	public static int minAvailableChapterAmongAll;
	/// <summary>
	/// Zero-based chapter index sent by StartGame; StartGameEveryWhere adds one before storing it.
	/// </summary>
	public static int chapterToLoad;

	public UIGameSceneHUD _UIGameSceneHUD;
	/// <summary>
	/// Holds the room's player count at the moment this client joined.
	/// </summary>
	public static int PlayerId = 0;
	/// <summary>
	/// Capacity used for both random guest rooms and private rooms.
	/// </summary>
	private int maxPlayers = 4;

	/// <summary>
	/// Master-only readiness table, seeded with the master in OnJoinedRoom, extended on each
	/// connect and pruned on disconnect.
	/// </summary>
	public Dictionary<PhotonPlayer,bool> RaceReadyStatusDict = new Dictionary<PhotonPlayer, bool>();
	public static List<int> clientChapters = new List<int>();
	/// <summary>
	/// True from StartGame until StartOnlineRaceCounting runs; OnApplicationFocus treats losing
	/// focus in this window as a reason to disconnect.
	/// </summary>
	public static bool isLoadingLevel = false;
	/// <summary>
	/// Chosen by the master in StartGame; the RPC parameter of the same name shadows it on
	/// receivers.
	/// </summary>
	private int levelToLoad = 1;
	public bool m_HasPlayerPaused = false;
	public bool m_onJoinedRoomCalled;

	public bool continueSamePhotonRoom = false;
	/// <summary>
	/// Set by a buffered RPC and acted on in Update once the game state is InGame, then cleared.
	/// </summary>
	public bool disconnectAndGoBackToGarage = false;
	public string PrivateRoomName { get; set; }
	[HideInInspector]
	public bool onlineRaceStarted = false;
	/// <summary>
	/// Seconds the master has waited for ready reports; after 40 the race starts anyway.
	/// </summary>
	private float raceStartTimer = 0;
	private GameObject[] go;
	private GameObject carGO;
	private RacingGameKit.Racer_Register racerRegister;
	private RacingGameKit.Race_Manager raceManager;
	/// <summary>
	/// Set when focus is lost mid-race so the lost-connection dialog can be shown when focus
	/// returns.
	/// </summary>
	bool disconnectOnApplicationFocusLost;
	/// <summary>
	/// Lets a master that took over mid-game start the race without waiting for every ready report;
	/// cleared when a new level starts.
	/// </summary>
	bool isMasterClientSwitchedInGame;
	
	/// <summary>
	/// Destroys any later copy right away, so scene reloads keep the first instance and its state.
	/// </summary>
	private void Awake()
	{
		if (SharedInstance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			SharedInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start()
	{
		PlayerIdDict.Clear();
		ReadyToRaceOnlineDict.Clear();
		onlineRaceStarted = false;
	}

	/// <summary>
	/// In single-player mode it deactivates this object, its script and its PhotonView. Otherwise
	/// it shows a connecting dialog, connects and arms a 10-second timeout check.
	/// </summary>
	public void ConnectToPhoton()
	{
		if (GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			Debug.Log("Mode: " + GlobalManager.instance.m_eGameMode);
			gameObject.SetActive(false);
			enabled = false;
			photonView.enabled = false;
			return;
		}
		else
		{
			UIManager.instance.ShowDialogPanel();
			DialogManager dialogManager = UIManager.instance.dialogManger;
			dialogManager.HideAllDialogContents();
			dialogManager.headerLabel.text = "CONNECTING TO SERVER";
			dialogManager.loadingLabel.text = "PLEASE WAIT AND THEN JOIN A ROOM";
			dialogManager.loadingLabel.gameObject.SetActive(true);
			dialogManager.loaderSprite.gameObject.SetActive(true);
			dialogManager.headerLabel.gameObject.SetActive(true);
			
			// Each client loads scenes itself when it receives the StartGameEveryWhere RPC.
			PhotonNetwork.automaticallySyncScene = false;
			PhotonNetwork.CrcCheckEnabled = true;

			// Connects only from a freshly created peer, so repeat calls while connecting or
			// connected start no second connection.
			if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
			{
				PhotonNetwork.ConnectUsingSettings("1.0");
			}

			if (string.IsNullOrEmpty(PhotonNetwork.playerName))
			{
				PhotonNetwork.playerName = PreferenceManager.playerName;
			}
			// If still not connected after 10 seconds, a failure dialog replaces the loading one.
			Invoke("HandleConnectionTimeOut", 10);
		}
	}

	private void HandleConnectionTimeOut()
	{
		if (!PhotonNetwork.connected)
		{
			ConnectionTimeOutDialog();
		}
	}

	private void ConnectionTimeOutDialog()
	{
		// The dialog appears only while the UI is still on the online multiplayer screen; its OK
		// button calls HideConnectionTimeOutDialog on this object.
		if (UIManager.instance.uiState == UIState.OnlineMultiPlayer)
		{
			UIManager.instance.ShowDialogPanel();
			DialogManager dialogManager = UIManager.instance.dialogManger;
			dialogManager.HideAllDialogContents();
			dialogManager.headerLabel.text = "FAILED TO CONNECT TO SERVER";
			dialogManager.descriptionLabel.text = "PLEASE TRY AGAIN LATER";
			dialogManager.okbuttonFunction = "HideConnectionTimeOutDialog";
			dialogManager.okButton.gameObject.SetActive(true);
			dialogManager.descriptionLabel.gameObject.SetActive(true);
			dialogManager.headerLabel.gameObject.SetActive(true);
			dialogManager.objectToNotify = gameObject;
		}
	}

	/// <summary>
	/// Clears the game mode and returns to the main menu after a failed connect.
	/// </summary>
	private void HideConnectionTimeOutDialog()
	{
		GlobalManager.instance.SetGameMode(EGameMode.None);
		HideDialogPanel();
		UIManager.instance.BackToMainMenu();
	}

	/// <summary>
	/// Resets chapter data gathered for the previous room and polls CheckForMinPlayers once a
	/// second.
	/// </summary>
	void OnEnable()
	{
		clientChapters.Clear();
		minAvailableChapterAmongAll = 0;
		InvokeRepeating("CheckForMinPlayers", 0.01f, 1);
	}

	void OnJoinedLobby()
	{
		Debug.Log("OnJoinedLobby" + PhotonNetwork.countOfPlayersOnMaster);
		// The lobby UI is notified 0.1 seconds later.
		Invoke("InvokeOnJoinedLobby", 0.1f);
		PhotonNetwork.autoCleanUpPlayerObjects = true;
		m_onJoinedRoomCalled = false;
		m_DisConnectedFromPhoton = false;
	}
	void InvokeOnJoinedLobby()
	{
		UIOnlineMultiPlayer.SharedInstance.HandleOnJoinedLobby();
	}
	public bool JoinRandomRoom()
	{
		Debug.Log("Photon>>>>JoinRandomRoom");
		return PhotonNetwork.JoinRandomRoom();
	}
	
	/// <summary>
	/// Creates a room when no random room could be joined. The name is "GuestRoom" if the lobby
	/// lists no rooms, otherwise a suffix from 0 to 99 is added, e.g. "GuestRoom42". If the name is
	/// taken, creation fails and OnPhotonCreateRoomFailed hides the dialog.
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		Debug.Log("OnPhotonRandomJoinFailed");
		string roomName = "GuestRoom";
		if (PhotonNetwork.GetRoomList().Length > 0)
			roomName ="GuestRoom" + Random.Range(0,100);
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.isVisible = true;//visible room
		roomOptions.isOpen = true;
		roomOptions.maxPlayers = maxPlayers;
		roomOptions.cleanupCacheOnLeave = true;
		PhotonNetwork.CreateRoom(roomName, roomOptions, TypedLobby.Default);
	}

	void OnPhotonCreateRoomFailed()
	{
		Debug.Log("OnPhotonCreateRoomFailed");
		Invoke("HideDialogPanel",0.1f);
	}

	void OnJoinedRoom()
	{
		Debug.Log("OnJoinedRoom");
		m_onJoinedRoomCalled = true;
		// E.g. the third client to join gets 3.
		PlayerId = PhotonNetwork.room.playerCount;
		PrivateRoomName = PhotonNetwork.room.name;
		Debug.Log("PlayerCount : " + PlayerId);
		if (PhotonNetwork.inRoom)
		{
			UIOnlineMultiPlayer.SharedInstance.JoinedRandomRoom();
			UIOnlineMultiPlayer.SharedInstance.UpdatePlayerList();
			
			// The master resets readiness and records itself as not ready; other players are added
			// as they connect.
			if (PhotonNetwork.isMasterClient)
			{
				RaceReadyStatusDict.Clear();
				RaceReadyStatusDict.Add(PhotonNetwork.player,false);
			}
				
		}
		else
		{
			HideDialogPanel();
		}
	}

	void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		Debug.Log("OnPhotonInstantiate :" + info.sender.name);
	}

	void updatePeerList()
	{
		UIOnlineMultiPlayer.PlayerListUpdatedEvent();
	}

	public void LeaveRoom()
	{
		PhotonNetwork.LeaveRoom();
		m_onJoinedRoomCalled = false;
	}

	public void OnLeftRoom()
	{
		Debug.Log(">>>>>>>>>>>>OnLeftRoom");
		if(UIOnlineMultiPlayer.SharedInstance)
		{
			UIOnlineMultiPlayer.SharedInstance.OnLeftRoom();
		}
	}

	public void OnEnteredPrivateRoomName()
	{
		Invoke("InvokeCreatePrivateRoom",0.1f);
	}

	void InvokeCreatePrivateRoom()
	{
		// An empty or null name does nothing, so the loading dialog is not shown.
		if (!string.IsNullOrEmpty(PrivateRoomName))
		{
			PhotonNetwork.CreateRoom(PrivateRoomName, true, true, maxPlayers, null, null);
			
			UIManager.instance.ShowDialogPanel();
			DialogManager dialogManager = UIManager.instance.dialogManger;
			dialogManager.HideAllDialogContents();
			dialogManager.headerLabel.text = "CREATING PRIVATE ROOM";
			dialogManager.loadingLabel.text = "Creating & joining room :" + PrivateRoomName;
			dialogManager.loadingLabel.gameObject.SetActive(true);
			dialogManager.loaderSprite.gameObject.SetActive(true);
			dialogManager.headerLabel.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Waits until the end of the current frame before raising the disconnected event.
	/// </summary>
	IEnumerator DisconnectedFromPhoton()
	{
		yield return new WaitForEndOfFrame();
		UIOnlineMultiPlayer.OnMeDisconnectedFromRoomEvent();
	}

	/// <summary>
	/// In game, it flags the disconnect and sends the UI back to the main menu. In every state it
	/// disables this component, which stops Update.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		Debug.Log("OnDisconnectedFromPhoton");
		if (GlobalManager.instance.m_eGameState == EGameState.InGame)
		{
			m_DisConnectedFromPhoton = true;
			m_onJoinedRoomCalled = false;
			UIOnlineMultiPlayer.SharedInstance.GoToMainMenu();
		}

		enabled = false;
	}

	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		if (GlobalManager.instance.m_eGameState == EGameState.Garage)
		{
			Invoke("updatePeerList", .1f);
		}

		// Only the master keeps the readiness table, and each newcomer starts as not ready.
		if (PhotonNetwork.isMasterClient)
		{
			RaceReadyStatusDict.Add(newPlayer,false);
		}
	}

	void OnMasterClientSwitched(PhotonPlayer masterClientPlayer)
	{
		// Outside a race a master change makes this client leave the room; during a race it only
		// flags the switch so the new master can start the race.
		if (GlobalManager.instance.m_eGameState != EGameState.InGame)
		{
			LeaveRoom();
		}
		else
		{
			isMasterClientSwitchedInGame = true;
		}
	}
	/// <summary>
	/// Drops the player from both readiness tables. In the garage it refreshes the player list; in
	/// a race it marks that player's unfinished racer destroyed and shows a message.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer disconnectedPlayer)
	{
		if (PhotonNetwork.isMasterClient && RaceReadyStatusDict.ContainsKey(disconnectedPlayer))
		{
			RaceReadyStatusDict.Remove(disconnectedPlayer);
		}
		if (ReadyToRaceOnlineDict.ContainsKey(disconnectedPlayer.ID))
		{
			ReadyToRaceOnlineDict.Remove(disconnectedPlayer.ID);
		}
		
		Debug.Log("OnPhotonPlayerDisconnected :" + disconnectedPlayer.name);
		if (GlobalManager.instance.m_eGameState == EGameState.Garage)
		{
			Invoke("updatePeerList", 0.1f);
		}
		else if (GlobalManager.instance.m_eGameState == EGameState.InGame)
		{
			if (PlayerIdDict.ContainsKey(disconnectedPlayer))
			{
				string racerId = PlayerIdDict[disconnectedPlayer];
				if (_UIGameSceneHUD)
				{
					List<RacingGameKit.Racer_Detail> registeredRacers = _UIGameSceneHUD.raceManager.ListRacers;
					if (registeredRacers != null)
					{
						for (int i = 0; i < registeredRacers.Count; i++)
						{
							// Compared as strings because PlayerIdDict stores each Photon ID as
							// text.
							if (registeredRacers[i].MultiplayerRacerID.ToString().Equals(racerId))
							{
								// A racer who already finished keeps its result; the loop stops at
								// the first match either way.
								if (!registeredRacers[i].RacerFinished)
								{
									registeredRacers[i].RacerDestroyed = true;
									PlayerIdDict.Remove(disconnectedPlayer);
									ShowOpponentDisconnectedMSG(disconnectedPlayer.name);
								}
								break;
							
							}
						}
					}
				}
			}
		}
	}

	[RPC]
	void ShowOpponentDisconnectedMSG(string playerName)
	{
		StartCoroutine(GameManager.instance.uiGameSceneHUD.ShowGameStatus(2,playerName.ToUpper() + " GOT DISCONNECTED",Color.red));
	}

	void OnApplicationFocus(bool focused)
	{
		// Only online multiplayer reacts to lost focus.
		if (!focused)
		{
			if (GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
				if (isLoadingLevel)
				{
					// During a level load the master sends a buffered RPC, so every client,
					// including later ones, goes back to the garage once in game. A non-master
					// just disconnects itself.
					if (PhotonNetwork.isMasterClient)
					{
						photonView.RPC("DisconnectFromPhotonRPC",PhotonTargets.AllBuffered);
					}
					else
					{
						DisconnectFromPhoton();
					}
				}
				else if (GlobalManager.instance.m_eGameState == EGameState.InGame)
				{
					disconnectOnApplicationFocusLost = true;
				}
			}
		}
		else
		{
			// Regaining focus after a mid-race loss shows the lost-connection dialog, whose OK
			// button disconnects.
			if (disconnectOnApplicationFocusLost)
			{
				disconnectOnApplicationFocusLost = false;
				InvokeShowNoOtherPlayersDialog();
			}
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		
	}

	[RPC]
	void DisconnectFromPhotonRPC()
	{
		Debug.Log("disconnectAndGoBackToGarage .... is getting set to true");
		disconnectAndGoBackToGarage = true;
	}

	/// <summary>
	/// Needs at least two players. The master picks a level and tells every client to load it; the
	/// caller then marks loading and closes the room so no one joins mid-race.
	/// </summary>
	public void StartGame()
	{
		if (PhotonNetwork.room.playerCount >= 2)
		{
			if (photonView != null && PhotonNetwork.isMasterClient)
			{
				// Integer Random.Range excludes the upper bound, so levels 1 to 59 are possible.
				levelToLoad = Random.Range(1,60);
				photonView.RPC("StartGameEveryWhere", PhotonTargets.All,chapterToLoad,levelToLoad);
				Debug.Log("Level To Load : " + levelToLoad);
			}
			
			isLoadingLevel = true;
			PhotonNetwork.room.open = false;
		}
		else
		{
			UIManager uiManger = UIManager.instance;
			DialogManager dialogManager = uiManger.dialogManger;
			uiManger.ShowDialogPanel();
			dialogManager.HideAllDialogContents();
			dialogManager.headerLabel.text = "NO OPPONENT";
			dialogManager.descriptionLabel.text = "THERE SHOULD BE MINIMUM OF TWO PLAYERS TO START THE GAME";
			dialogManager.okbuttonFunction = "HideDialogPanel";
			dialogManager.objectToNotify = gameObject;
			dialogManager.headerLabel.gameObject.SetActive(true);
			dialogManager.descriptionLabel.gameObject.SetActive(true);
			dialogManager.okButton.gameObject.SetActive(true);
		}
	}

	void HideDialogPanel()
	{
		UIManager.instance.HideDialogPanel();
	}

	/// Checks if we are in a room or not.
	public bool IsinRoom()
	{
		return PhotonNetwork.inRoom;
	}
	
	/// Checks if we are in lobby (not in room, but connected to the photon server)
	public bool IsinLobby()
	{
		return PhotonNetwork.insideLobby;
	}
	
	/// Returns the player count in the current room
	public int PlayerCount()
	{
		// With no current room the property access throws, and 0 is returned instead.
		try
		{
			return PhotonNetwork.room.playerCount;
		}
		catch
		{
			return 0;
		}
	}
	
	/// Returns the name of the current room
	public string GetCurrentRoomName()
	{
		return PhotonNetwork.room.name;
	}
	
	/// Returns the player list for current room
	public PhotonPlayer[] PlayerList()
	{
		return PhotonNetwork.playerList;
	}

	/// Returns current player name
	public string GetCurrentPlayerName()
	{
		return PhotonNetwork.player.name;
	}

	//Disconnects Client from the current room or lobby
	public void DisconnectFromPhoton()
	{
		PhotonNetwork.Disconnect();
	}
	//Returns true if the current user is the master client

	public bool IsMasterClient()
	{
		return (PhotonNetwork.isMasterClient);
	}

	// Returns true if the room name already exists inside the lobby
	public bool IsRoomExists(string inRoomName)
	{
		// Checks only the lobby's room list with a case-sensitive comparison; outside the lobby it
		// always answers false.
		if(PhotonNetwork.insideLobby)
		{
			RoomInfo[] photonRooms = PhotonNetwork.GetRoomList();
			foreach(RoomInfo roomRef in photonRooms)
			{
				if(string.Compare(roomRef.name, inRoomName)==0)
					return true;
			}
			
			return false;
		}
		else
			return false;
	}

	public void JoinTheGivenRoom(string inRoomName)
	{
		PhotonNetwork.JoinRoom(inRoomName);
	}

	/// <summary>
	/// Stores chapter plus one as the selected chapter, e.g. chapterToLoad 2 becomes 3, stores the
	/// level and loads LoadingScene through Photon.
	/// </summary>
	[RPC]
	public void StartGameEveryWhere(int chaptertoLoad, int levelToLoad)
	{
		Debug.Log("StartGameEveryWhere>>>>:m_onJoinedRoomCalled:" + m_onJoinedRoomCalled);
		PreferenceManager.selectedChapter = chaptertoLoad + 1;
		isMasterClientSwitchedInGame = false;

		PreferenceManager.selectedLevel = levelToLoad;
		PhotonNetwork.LoadLevel("LoadingScene");
	}

	void DestroyAllCarObjects()
	{
		GameObject[] carGOs = GameObject.FindGameObjectsWithTag("Car");
		foreach (var carGO in carGOs)
		{
			Destroy(carGO);
		}
	}

	/// <summary>
	/// Only the master can trigger a restart, which reaches every client including itself.
	/// </summary>
	public void RestartGame()
	{
		if (PhotonNetwork.isMasterClient)
		{
			photonView.RPC("RPCRestartGame", PhotonTargets.All);
		}
	}

	[RPC]
	void RPCRestartGame()
	{
		Debug.Log("RPCRestartGame");
		if (_UIGameSceneHUD)
		{
			_UIGameSceneHUD.RestartMyGame();
		}
	}

	/// <summary>
	/// Removes every Car-tagged object before the reload so no cars carry over into the new scene.
	/// </summary>
	public void RestartMyGame()
	{
		DestroyAllCarObjects();
		m_CanLoadLevel = true;
	}

	public void SendReadyStatus(PhotonPlayer np,bool IsRaceReady)
	{
		Debug.Log("From Others SendReadyStatus : " + np.name + "... Status... :" + IsRaceReady);
		// Routed to the master client, which owns RaceReadyStatusDict.
		photonView.RPC("UpdateRaceReadyStatusInMasterServer", PhotonTargets.MasterClient, np, IsRaceReady);
	}
	[RPC]
	public void UpdateRaceReadyStatusInMasterServer(PhotonPlayer np,bool IsRaceReady)
	{
		Debug.Log("In Master SendReadyStatus : " + np.name + "... Status... :" + IsRaceReady);
		if (PhotonNetwork.isMasterClient)
		{
			// Players not already in the table are ignored, but the ready check still runs.
			if (RaceReadyStatusDict.ContainsKey(np))
			{
				RaceReadyStatusDict[np] = IsRaceReady;
			}
			CheckIfRaceReady();
		}
	}

	void CheckIfRaceReady()
	{
		if (AreAllPlayersReady())
		{
			Debug.Log("MasterClient>>>>>SetRaceReadyStatusForAll");
			photonView.RPC("SetRaceReadyStatusForAll",PhotonTargets.All);
		}
	}

	/// <summary>
	/// True only when at least two players are listed and all are ready. E.g. 2 of 3 ready gives
	/// false, 2 of 2 gives true, and a lone ready master gives false.
	/// </summary>
	bool AreAllPlayersReady()
	{
		int count = 0;
		foreach ( KeyValuePair<PhotonPlayer,bool> item in RaceReadyStatusDict )
		{
			if (item.Value)
			{
				count++;
			}
		}

		if (count >= 2 && count == RaceReadyStatusDict.Count)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Defers the flag to the end of the frame; Update then starts the race once the game state is
	/// InGame.
	/// </summary>
	IEnumerator StartRace()
	{
		yield return new WaitForEndOfFrame();
		m_CanStartRace = true;
	}

	void Update()
	{
		if (m_CanStartRace  && GlobalManager.instance.m_eGameState == EGameState.InGame)
		{
			Debug.Log("Can Start Race in Update of Photon Manager...........");
			InvokeStartRace();
			m_CanStartRace = false;
		}

		if (m_CanLoadLevel)
		{
			Debug.Log("Update>>>>>>>>>>>>>:"+ m_CanLoadLevel);
			Application.LoadLevelAsync("LoadingScene");
			m_CanLoadLevel = false;
		}

		// Only the master decides when the online race countdown starts, and it does so once per
		// race.
		if (GlobalManager.instance.m_eGameState == EGameState.InGame
		    && GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer
		    && !onlineRaceStarted)
		{
			if (disconnectAndGoBackToGarage)
			{
				disconnectAndGoBackToGarage = false;
				GameManager.instance.DisconnectFromPhotonAndGoBackToGarage();
			}
			else if (PhotonNetwork.isMasterClient)
			{
				if (PhotonNetwork.room.playerCount >= 2)
				{
					raceStartTimer += Time.deltaTime;
					Debug.Log ("Player List Length : " + PhotonNetwork.playerList.Length + "ReadyToRaceOnlineDict.Count : " + ReadyToRaceOnlineDict.Count) ;
					// Starts when every room member has reported ready or the master changed
					// mid-game. Otherwise it waits until raceStartTimer passes 40 seconds; e.g.
					// with 3 players and 2 reports, it starts after about 40 seconds.
					if ((ReadyToRaceOnlineDict.Count == PhotonNetwork.room.playerCount) || isMasterClientSwitchedInGame)
					{
						Debug.Log ("StartOnlineRaceCounting RCP getting called now....");
						// onlineRaceStarted is set at once so the half-second delay cannot
						// schedule the RPC twice.
						Invoke("CallStartOnlineRaceCounting",0.5f);	
						onlineRaceStarted = true;
					}
					else if (raceStartTimer > 40)
					{
						Debug.Log("Starting Race ..... Dont give a fuck...!");
						Invoke("CallStartOnlineRaceCounting",0.5f);
						onlineRaceStarted = true;
						raceStartTimer = 0;
					}
				}
				else
				{
					// With fewer than two players left, the master starts the race without
					// waiting.
					Invoke("CallStartOnlineRaceCounting",0.5f);
					if (!onlineRaceStarted)
					{
						onlineRaceStarted =true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Shown after focus returns from a mid-race loss; its OK button calls DisconnectFromPhoton on
	/// this object.
	/// </summary>
	void InvokeShowNoOtherPlayersDialog()
	{
		if(GameManager.instance.uiGameSceneHUD)
		{
			DialogManager dialogManager = GameManager.instance.uiGameSceneHUD.dialogManager;
			
			GameManager.instance.uiGameSceneHUD.ShowDialogPanel();
			dialogManager.HideAllDialogContents();
			dialogManager.headerLabel.text = "LOST CONNECTION";
			dialogManager.descriptionLabel.text = "CONNECTION GOT LOST WITH THE SERVER \n GO BACK TO LOBBY";
			dialogManager.okbuttonFunction = "DisconnectFromPhoton";
			dialogManager.objectToNotify = gameObject;
			dialogManager.headerLabel.gameObject.SetActive(true);
			dialogManager.descriptionLabel.gameObject.SetActive(true);
			dialogManager.okButton.gameObject.SetActive(true);
		}
	}
	
	public void InvokeErrorInConnectionDialog()
	{
		if(GameManager.instance.uiGameSceneHUD)
		{
			DialogManager dialogManager = GameManager.instance.uiGameSceneHUD.dialogManager;
			
			GameManager.instance.uiGameSceneHUD.ShowDialogPanel();
			dialogManager.HideAllDialogContents();
			dialogManager.headerLabel.text = "ERROR IN CONNECTION";
			dialogManager.descriptionLabel.text = "ERROR IN CONNECTION \n GO BACK TO LOBBY";
			dialogManager.okbuttonFunction = "DisconnectFromPhoton";
			dialogManager.objectToNotify = gameObject;
			dialogManager.headerLabel.gameObject.SetActive(true);
			dialogManager.descriptionLabel.gameObject.SetActive(true);
			dialogManager.okButton.gameObject.SetActive(true);
		}
	}

	void CallStartOnlineRaceCounting()
	{
		photonView.RPC("StartOnlineRaceCounting",PhotonTargets.All);
	}

	/// <summary>
	/// Finds this client's car by PhotonView ownership; if several match, the last one wins. The
	/// race manager comes from the car's Racer_Register or from the "_RaceManager" object. If the
	/// race has not started, each remote player is registered as a racer under their Photon ID and
	/// mapped in PlayerIdDict. If no own car is found, nothing happens.
	/// </summary>
	[RPC]
	public void StartOnlineRaceCounting()
	{
		carGO = null;
		go = GameObject.FindGameObjectsWithTag("Car");
		foreach (GameObject gObj in go)
		{
			if (gObj.GetComponent<PhotonView>().isMine)
			{
				carGO = gObj;
			}
		}

		if (carGO != null)
		{
			racerRegister = carGO.GetComponent<RacingGameKit.Racer_Register>();
			if (racerRegister != null)
			{
				raceManager = racerRegister.RaceManager;
			}
			else
			{
				raceManager = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>();
			}

			if (!raceManager.IsRaceStarted)
			{
					raceManager.isCounting = true;
					// Counts the local player too, while only remote players get new racer entries
					// below.
					raceManager.RacePlayers = PlayerCount();
					foreach (PhotonPlayer player in PlayerList())
					{
						if (!player.isLocal)
						{
							raceManager.Register(null, false).MultiplayerRacerID = player.ID;
							PlayerIdDict[player] = player.ID.ToString();
						}
					}
					if (!raceManager.IsCameraInitialized)
					{
						raceManager.IsCameraInitialized = true;
					}
					// Ends the loading window, so losing focus from here on no longer forces a
					// disconnect.
					isLoadingLevel = false;
					GameManager.instance.SetInGameState(EInGameState.StartOnlineMultiplayerRace);
					GameManager.instance.ShowProFlares();
					GameManager.instance.uiGameSceneHUD.ShowGameStatus(false,string.Empty,Color.yellow);
					GameManager.instance.uiGameSceneHUD.UpdateUI();
			}
		}
	}

	/// <summary>
	/// Keyed by Photon player ID and filled on every client. Update compares its size with the
	/// room's player count.
	/// </summary>
	public Dictionary<int,bool> ReadyToRaceOnlineDict = new Dictionary<int, bool>();

	/// <summary>
	/// Broadcasts the local player's own ID and readiness to every client, not just the master.
	/// </summary>
	public void CallNotifyRaceReadyToMaster(PhotonPlayer photonPlayer,bool readyToRace)
	{
		photonView.RPC("NotifyRaceReadyToMaster",PhotonTargets.All,PhotonNetwork.player.ID, readyToRace);
	}

	[RPC]
	public void NotifyRaceReadyToMaster(int photonPlayerID,bool readyToRace)
	{
		{
			Debug.Log ("Photon Player Name....... ID : " + photonPlayerID);
			// Only the first report per player is kept; later values for the same ID are ignored.
			if (!ReadyToRaceOnlineDict.ContainsKey (photonPlayerID)) {
				Debug.Log ("Adding .... Photon Player Name....... ID : " + photonPlayerID);
				ReadyToRaceOnlineDict.Add (photonPlayerID, readyToRace);
			} 
		}
	}

	[RPC]
	public void SetRaceReadyStatusForAll()
	{
		Debug.Log("Client: SetRaceReadyStatusForAll");
		// Started by name so the flag is raised at end of frame.
		StartCoroutine("StartRace");
	}

	/// <summary>
	/// Starts the race through the race manager unless StartOnlineRaceCounting already set
	/// isCounting or the race is already ready. A missing car or race manager is caught and logged.
	/// </summary>
	void InvokeStartRace()
	{
		Debug.Log("Start Race Invoked.... ");
		carGO = null;
		try
		{
			go = GameObject.FindGameObjectsWithTag("Car");
			foreach (GameObject gObj in go)
			{
				if (gObj.GetComponent<PhotonView>().isMine)
				{
					carGO = gObj;
				}
			}

			if (carGO!=null)
			{
				Debug.Log("CarGO not Null");
				racerRegister = carGO.GetComponent<RacingGameKit.Racer_Register>();
				if (racerRegister != null)
				{
					raceManager = racerRegister.RaceManager;
				}
				else
				{
					raceManager = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager> ();
				}

				{
					if (raceManager && !raceManager.isCounting && !raceManager.IsRaceReady)
					{
					Debug.Log("Race Manager not Null");
						raceManager.IsRaceReady = true;
						raceManager.IsCameraInitialized = true;		
						raceManager.StartRace();
					}
				}
			}
		}
		catch
		{
			Debug.LogError("GARTAREN ERROR : Could not find Player Car. Use Car Tag for Player Car");
		}
	}
	
	public void PauseGameEveryWhere()
	{
		photonView.RPC("PauseGame", PhotonTargets.All);
	}

	[RPC]
	void PauseGame()
	{
		if (_UIGameSceneHUD)
		{
			_UIGameSceneHUD.PauseMyGame();
		}
	}

	public void ResumeGameEveryWhere()
	{
		photonView.RPC("ResumeGame",PhotonTargets.All);
	}

	[RPC]
	void ResumeGame()
	{
		if (_UIGameSceneHUD)
		{
			_UIGameSceneHUD.ResumeMyGame();
		}
	}

	/// <summary>
	/// Only the owner of this view reports its chapter count to the master.
	/// </summary>
	void SendChapterToHost()
	{
		if (photonView.isMine)
		{
			photonView.RPC("GetChapterCount",PhotonTargets.MasterClient,PreferenceManager.chapterCount, PhotonNetwork.player);
		}
	}

	/// <summary>
	/// The master collects one chapter count per other player. After the last one it adds its own,
	/// sorts, and takes the lowest. E.g. counts 3 and 5 plus its own 4 give [3,4,5] and a minimum
	/// of 3, so chapterToLoad becomes 1 or 2. With a minimum of 1, chapterToLoad is left unchanged.
	/// </summary>
	[RPC]
	void GetChapterCount(int chapterCount,PhotonPlayer player)
	{
		if (PhotonNetwork.player.isMasterClient)
		{
			clientChapters.Add(chapterCount);
			if (clientChapters.Count == PhotonNetwork.playerList.Length - 1)
			{
				clientChapters.Add(PreferenceManager.chapterCount);
				clientChapters.Sort();
				minAvailableChapterAmongAll = clientChapters[0];
				if (minAvailableChapterAmongAll > 1)
				{
					chapterToLoad = Random.Range(1,minAvailableChapterAmongAll);
				}
			}
		}
	}

	public void InformRacerFinishedForOthers(float totalRacerTime)
	{
		// Sent to all clients. Because PlayerIdDict holds only remote players, the sender's own
		// copy finds no racer.
		photonView.RPC("InformRacerFinished",PhotonTargets.All,PhotonNetwork.player,totalRacerTime);
	}

	/// <summary>
	/// Maps each remote player to their Photon ID as text, filled in StartOnlineRaceCounting and
	/// cleared in Start.
	/// </summary>
	public Dictionary<PhotonPlayer,string> PlayerIdDict = new Dictionary<PhotonPlayer, string>();
	[RPC]
	void InformRacerFinished(PhotonPlayer np,float totalRacerTime)
	{
		Debug.Log("...... Time For " + np.name + " ... is " + totalRacerTime);
		if (GlobalManager.instance.m_eGameState == EGameState.InGame)
		{
			Debug.Log(" InGame State");
			if (PlayerIdDict.ContainsKey(np))
			{
				Debug.Log(" np Present " + np);
				string racerId = PlayerIdDict[np];
				if (_UIGameSceneHUD)
				{
					Debug.Log(" UI Game Scene HUD there...!!");
					// Looks racers up on the "_RaceManager" object rather than through the HUD's
					// race manager.
					List<RacingGameKit.Racer_Detail> registeredRacers = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>().RegisteredRacers;
					if (registeredRacers != null)
					{
						Debug.Log("Racer register not null");
						for (int i = 0; i < registeredRacers.Count; i++)
						{
							Debug.Log("registeredRacers[i].MultiplayerRacerID .... : " + registeredRacers[i].MultiplayerRacerID  +" ... racerID : " + racerId);
							if (registeredRacers[i].MultiplayerRacerID.ToString().Equals(racerId))
							{
								Debug.Log("...After Finished... Time For " + np.name + " ... is " + totalRacerTime);
								// Records the finish and the time reported by the finishing
								// client.
								registeredRacers[i].RacerFinished = true;
								registeredRacers[i].RacerTotalTime = totalRacerTime;
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Polled every second from OnEnable. Once the master's room reaches MinPlayers it sets
	/// IsGameStarted, and nothing in this class sets it back.
	/// </summary>
	private void CheckForMinPlayers()
	{
		if (PhotonNetwork.inRoom)
		{
			if (!IsGameStarted)
			{
				if (PhotonNetwork.player.isMasterClient)
				{
					if (PhotonNetwork.room.playerCount >= MinPlayers)
					{
						IsGameStarted = true;
					}
				}
			}
		}
	}
}
