/*
 * Runs the Bluetooth two-player session as one persistent singleton. It builds colon-prefixed text
 * messages and sends them through BluetoothPlugin, and ParseResponse dispatches each incoming
 * message held in _IncomingMessage by its type prefix. Public flags such as IsHost,
 * IsConnectionEstablished and IsRaceStartted hold the shared session state that MultiLanCar and
 * MultiLanCar2 read on every send or physics step. Connection events arrive through the public On*
 * and Show* methods, which queue UI dialogs with delayed Invoke calls and wire the dialog buttons
 * back to methods of this object by name. Car poses travel as backslash-separated groups of
 * comma-separated invariant-culture floats.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using RacingGameKit;

public class BluetoothManager : MonoBehaviour
{
	private static BluetoothManager SharedInstance = null;
	
	/// <summary>
	/// Lazily creates a GameObject named BluetoothManager with this component when none exists.
	/// AddComponent runs Awake at once, which already stores the new instance, so every caller gets
	/// the same object.
	/// </summary>
	public static BluetoothManager Instance
	{
		get
		{
			if (SharedInstance == null)
			{
				GameObject newGameObject = new GameObject("BluetoothManager");
				SharedInstance = newGameObject.AddComponent<BluetoothManager>();
			}
			return SharedInstance;
		}
	}
	
	/// <summary>
	/// Gate for live racing: MultiLanCar only sends poses, MultiLanCar2 only applies them, and
	/// UpdateOpponentCar only accepts data while this is true. Pause, stop, completion, restart and
	/// connection loss clear it; ResumeRace and a received resume set it.
	/// </summary>
	public bool IsRaceStartted = false;
	public bool IsOpponentInfoRecieved = false;
	public bool IsOpponentDataRecieved = false;
	public bool IsHost = false;
	public bool IsConnectionEstablished = false;
	public bool HasPlayerPaused = false;
	public UIGameSceneHUD _UIGameSceneHUDInstance;
	public UILocalMultiPlayer _UILocalMultiPlayer;
	public bool m_WaitingToConnect = false;
	public bool m_IsRefreshing = false;
	public bool m_IsConnectedToReject = false;
	public bool m_IsConnectionLost = false;
	public bool m_IsConnectionRejected = false;
	/// <summary>
	/// Set by StartRace on the host after the start message is sent, and consumed by the next
	/// Update, which loads the level and clears it.
	/// </summary>
	private bool m_IsStartRace = false;
	
	public string _player_display_name = string.Empty;
	public string _player_car = string.Empty;
		
	public string _opponent_display_name = string.Empty;
	public string _opponent_car = string.Empty;
	public string _opponent_car_properties = string.Empty;
	
	public float _OpponentDataRecievedTime;
	
	public Vector3 _OpponentSpawnedPosition = Vector3.zero;
	public Quaternion _OpponentSpawnedRotation = Quaternion.identity;
	
	public string m_Displayname = string.Empty;
	public string m_ErrorMessage = string.Empty;
	
	public List<string> _peerList = new List<string>();
	
	/// <summary>
	/// Raw text of the last received message. It must be assigned before InvokeParseResponse or
	/// ParseResponse runs, because parsing reads only this field.
	/// </summary>
	public string _IncomingMessage= string.Empty;

	
	/// <summary>
	/// A second BluetoothManager placed in a scene destroys its own GameObject at once, leaving the
	/// first. The kept one survives scene loads, which matters because starting a race loads
	/// another scene.
	/// </summary>
	void Awake()
	{
		if(SharedInstance)
		{
			DestroyImmediate(gameObject);	
		}
		else
		{
			SharedInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Seeds the local display name from stored preferences; OnConnectionEstablished may later
		// replace it.
		_player_display_name = PreferenceManager.playerName;
	}
	
	/// <summary>
	/// Only a host that is not already racing sends
	/// '&lt;START_RACE&gt;:T-&lt;chapter&gt;,L-&lt;level&gt;,Y-&lt;car properties&gt;' and sets
	/// m_IsStartRace, so the level loads on the next Update. The black patch and the UI reset run
	/// on both sides even when nothing is sent.
	/// </summary>
	public void StartRace()
	{
		try {
			m_IsConnectionLost = false;
			UIManager.instance.blackPatch.gameObject.SetActive(true);
			
			// DisableUIComponents turns FindPeersButton on, so the next line must follow it to
			// hide the button again.
			DisableUIComponents();
			_UILocalMultiPlayer.FindPeersButton.SetActive(false);
			
			if(!IsRaceStartted && IsHost)
			{
				string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_START_RACE + string.Empty + BluetoothConstants.SEPERATOR_COLON +
				"T-"+PreferenceManager.selectedChapter+BluetoothConstants.SEPERATOR_COMMA + 
				"L-"+PreferenceManager.selectedLevel+BluetoothConstants.SEPERATOR_COMMA + 
				"Y-" + PreferenceManager.CarProperties;
				BluetoothPlugin.Send(outgoingMessage);
				m_IsStartRace = true;
	
			}
		} catch (Exception e) {
		
		}
	}
	
	/// <summary>
	/// Sends '&lt;PAUSE_RACE&gt;:PausedByOpponent-&lt;HasPlayerPaused&gt;', where the bool prints
	/// as True or False. Local racing is cleared first, so MultiLanCar stops sending poses from its
	/// next call.
	/// </summary>
	public void PauseRace()
	{
		IsRaceStartted = false;
		string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_PAUSE_RACE + string.Empty + BluetoothConstants.SEPERATOR_COLON +
				"PausedByOpponent-"+HasPlayerPaused;
		BluetoothPlugin.Send(outgoingMessage);
	}
	
	/// <summary>
	/// Resumes locally before telling the opponent. The receiver's resume branch does not read the
	/// payload.
	/// </summary>
	public void ResumeRace()
	{
		IsRaceStartted = true;
		string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_RESUME_RACE + string.Empty + BluetoothConstants.SEPERATOR_COLON +
				"Sample_data";
		BluetoothPlugin.Send(outgoingMessage);
	}
	
	/// <summary>
	/// Only the host sends a restart request; on a client this call does nothing. The receiver does
	/// not read the payload.
	/// </summary>
	public void RestartRace()
	{
		if(IsHost)
		{
			string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_RESTART_RACE + string.Empty + BluetoothConstants.SEPERATOR_COLON +
				"Sample_data";
			BluetoothPlugin.Send(outgoingMessage);
		}
	}
	public void StopRace()
	{
		IsRaceStartted = false;
	}
	
	/// <summary>
	/// Shows the selected chapter and level locally, then sends
	/// '&lt;HOST_READY&gt;:T-&lt;chapter&gt;,L-&lt;level&gt;'. The client's HOST_READY branch
	/// copies these values into its own preferences.
	/// </summary>
	public void HostIsReady()
	{
		UpdateLevelUILabels();
		string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_HOST_READY + string.Empty + BluetoothConstants.SEPERATOR_COLON +
				"T-"+PreferenceManager.selectedChapter+BluetoothConstants.SEPERATOR_COMMA + 
				"L-"+PreferenceManager.selectedLevel;
		BluetoothPlugin.Send(outgoingMessage);
	}
	/// <summary>
	/// Sends the bare RACE_COMPLETE type with no colon or payload. The receiver marks its first
	/// non-player racer as finished.
	/// </summary>
	public void RaceCompleted()
	{
		IsRaceStartted = false;
		string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_RACE_COMPLETE + string.Empty;
		BluetoothPlugin.Send(outgoingMessage);
	}
	
	public void ClearPeerList()
	{
		_peerList.Clear();	
	}
	/// <summary>
	/// Adds a name only once; a repeated name is ignored, so repeated discovery reports leave a
	/// single entry.
	/// </summary>
	public void AddToPeerList(string inPeerName)
	{
		if(!_peerList.Contains(inPeerName))
			_peerList.Add(inPeerName);
	}
	/// <summary>
	/// Encodes position, rotation, velocity and angular velocity as four groups split by the
	/// backslash separator, each group comma-separated. For a position of (1.5, 0, -2) the first
	/// group is '1.5,0,-2'. UpdateOpponentCar on the other device reads the groups back by index 0
	/// to 3 in this order.
	/// </summary>
	public void SendPlayerData(Vector3 inPosition, Quaternion inRotation, Vector3 inVelocity, Vector3 inAngularVelocity)
	{
		string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_OPPONENT_DATA + string.Empty + BluetoothConstants.SEPERATOR_COLON +
				GetStringFromVector(inPosition) + BluetoothConstants.SEPERATOR_BACKSLASH +
				GetStringFromQuaternion(inRotation) + BluetoothConstants.SEPERATOR_BACKSLASH +
				GetStringFromVector(inVelocity) + BluetoothConstants.SEPERATOR_BACKSLASH +
				GetStringFromVector(inAngularVelocity);
		BluetoothPlugin.Send(outgoingMessage);
	}
	
	public void InvokeParseResponse()
	{
		ParseResponse();	
	}
	
	/// <summary>
	/// Performs the level load requested by StartRace one frame later, then clears the request so
	/// the load runs once.
	/// </summary>
	void Update()
	{
		if(m_IsStartRace)
		{
			InvokeStartLevel();
			m_IsStartRace = false;
		}
	}
	
	/// <summary>
	/// Dispatches on the text before the first colon; a payload that contains a colon is cut off at
	/// it, and a message with no colon throws on messageParts[1] in the pause, data, info and host-ready
	/// branches.
	/// </summary>
	public void ParseResponse()
	{
		string[] messageParts = _IncomingMessage.Split(BluetoothConstants.SEPERATOR_COLON);
		if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_START_RACE + string.Empty) == 0)
		{
			
			try
			{
				// Only a client that is not already racing reacts. The host sent this message and
				// has already scheduled its own load through m_IsStartRace.
				if(!IsRaceStartted && !IsHost)
				{
					HideDialogPanel();
					string[] payloadFields = messageParts[1].Split(BluetoothConstants.SEPERATOR_COMMA);
					string _ChapterStr = payloadFields[0].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
					string _LevelStr = payloadFields[1].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
					InvokeStartLevel();
				}
			}
			catch
			{
				
			}
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_STOP_RACE + string.Empty) == 0)
		{
			IsRaceStartted = false;
			if(_UIGameSceneHUDInstance)
				_UIGameSceneHUDInstance.QuitMyGame();
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_PAUSE_RACE + string.Empty) == 0)
		{
			// The text after the first hyphen of the first field is parsed as a bool, e.g. 'True'
			// from 'PausedByOpponent-True'. Racing then stops and the HUD pauses with its resume
			// button hidden.
			string[] payloadFields = messageParts[1].Split(BluetoothConstants.SEPERATOR_COMMA);
			string _PausedByOpponentStr = payloadFields[0].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
			Boolean.TryParse(_PausedByOpponentStr,out HasPlayerPaused);
			HasPlayerPaused = false;
			IsRaceStartted = false;
			if(_UIGameSceneHUDInstance)
			{
				_UIGameSceneHUDInstance.ResumeButton.SetActive(false);
				_UIGameSceneHUDInstance.PauseMyGame();
			}
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_RESUME_RACE + string.Empty) == 0)
		{
			if(_UIGameSceneHUDInstance)
				_UIGameSceneHUDInstance.ResumeMyGame();
			
			IsRaceStartted = true;
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_RESTART_RACE + string.Empty) == 0)
		{
			if(_UIGameSceneHUDInstance)
			{
				IsRaceStartted = false;
				_UIGameSceneHUDInstance.RestartMyGame();
			}
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_OPPONENT_DATA + string.Empty) == 0)
		{
			// IsOpponentDataRecieved is set after the update attempt; once true, it lets
			// MultiLanCar2 start applying opponent poses.
			UpdateOpponentCar(messageParts[1]);
			
			IsOpponentDataRecieved = true;
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_OPPONENT_INFO + string.Empty) == 0)
		{
			// The flag is set before parsing, so it stays true even if ParseOpponentInfo throws on
			// a malformed payload.
			IsOpponentInfoRecieved = true;
			ParseOpponentInfo(messageParts[1]);
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_REJECT_CONNECTION + string.Empty) == 0)
		{
			// On a rejection from the peer, any dialog is hidden. OnConnectionRequestFailure then
			// resets the connection flags and lets the multiplayer UI show the failure.
			m_IsConnectionRejected = true;
			
			if(UIManager.instance)
			UIManager.instance.HideDialogPanel();
			
			OnConnectionRequestFailure();
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_HOST_READY + string.Empty) == 0)
		{
			// Clients adopt the host's choice: 'T-2,L-5' sets chapter 2 and level 5, and a field
			// that fails int.TryParse becomes 0. The host ignores this message.
			if(!IsHost)
			{
				string[] payloadFields = messageParts[1].Split(BluetoothConstants.SEPERATOR_COMMA);
				string _ChapterStr = payloadFields[0].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
				string _LevelStr = payloadFields[1].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
				int outChapter = 0, outLevel = 0;
				int.TryParse(_ChapterStr,out outChapter);
				int.TryParse(_LevelStr,out outLevel);
				
				PreferenceManager.selectedChapter = outChapter;
				PreferenceManager.selectedLevel = outLevel;
				
				if(_UILocalMultiPlayer)
					_UILocalMultiPlayer.FindPeersButton.SetActive(false);
				
				UpdateLevelUILabels();
			}
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_RACE_COMPLETE + string.Empty) == 0)
		{
			if(_UIGameSceneHUDInstance)
			{
				// Marks only the first racer whose IsPlayer is false as finished and stops there,
				// so each message completes one remote racer.
				List<Racer_Detail> pList = _UIGameSceneHUDInstance.raceManager.RegisteredRacers;
				for(int i=0;i<pList.Count;i++)
				{
					if(!pList[i].IsPlayer)
					{
						pList[i].RacerFinished = true;
						break;
					}
				}
			}
		}
		else if(string.Compare(messageParts[0], BluetoothConstants.RESPONSE_TYPE_RACE_READY + string.Empty) == 0)
		{
		}
	}
	
	private void PauseMyGame()
	{
		if(_UIGameSceneHUDInstance)
			_UIGameSceneHUDInstance.PauseMyGame();
	}
	private void ResumeMyGame()
	{
		if(_UIGameSceneHUDInstance)
			_UIGameSceneHUDInstance.ResumeMyGame();
	}
	
	private void InvokeHideDialog()
	{
		if(UIManager.instance)
			UIManager.instance.HideDialogPanel();
		
	}
	
	/// <summary>
	/// Loads the loading scene asynchronously; this object carries over through DontDestroyOnLoad.
	/// </summary>
	private void InvokeStartLevel()
	{
		
		Application.LoadLevelAsync("LoadingScene");
	}
	
	/// <summary>
	/// Applies a pose only when a GameObject named Player2 exists and racing is on. The four
	/// backslash groups from SendPlayerData go to the MultiLanCar2 Opp* fields, which its
	/// FixedUpdate blends toward, and the arrival time is stored in _OpponentDataRecievedTime.
	/// Without a MultiLanCar2 component the data is dropped.
	/// </summary>
	public void UpdateOpponentCar(string inCarData)
	{
		GameObject opponentCar = GameObject.Find("Player2");
		
		if(opponentCar != null && IsRaceStartted)
		{
			string[] dataStrArray = inCarData.Split(BluetoothConstants.SEPERATOR_BACKSLASH);
			
			//referencing to MultiLan Car
			if(opponentCar.GetComponent<MultiLanCar2>() != null)
			{
			opponentCar.GetComponent<MultiLanCar2>().OppPos = GetVectorFromString(dataStrArray[0]);
			opponentCar.GetComponent<MultiLanCar2>().OppRot = GetQuaternionFromString(dataStrArray[1]);
			opponentCar.GetComponent<MultiLanCar2>().OppVelocity = GetVectorFromString(dataStrArray[2]);
			opponentCar.GetComponent<MultiLanCar2>().OppAngularVelocity = GetVectorFromString(dataStrArray[3]);
			_OpponentDataRecievedTime = Time.time;
			}
		}
	}
	
	/// <summary>
	/// Acts only on the local multiplayer screen, and hides any open dialog first. The name is kept
	/// in m_Displayname because the dialog is built 0.1 s later by a string-named Invoke, which
	/// passes no arguments.
	/// </summary>
	public void ShowConnectionRequestDialog(string inDisplayName)
	{
		if(UIManager.instance.uiState == UIState.LocalMultiPlayer)
		{
			HideDialogPanel();
			
			m_Displayname = inDisplayName;
			Invoke("InvokeShowConnectionRequestDialog",0.1f);
		}
		
	}
	
	/// <summary>
	/// Wires the Yes and No buttons by method name to ConnectToPeer and DismissConnection on this
	/// GameObject, so renaming those methods breaks the buttons. Clearing the rejection flag lets
	/// OnConnectionEstablished and ParseOpponentInfo accept the next connection.
	/// </summary>
	void InvokeShowConnectionRequestDialog()
	{
		m_IsConnectionRejected = false;
		UIManager _UIManager = UIManager.instance;
		
		DialogManager _DialogManager = _UIManager.dialogManger;
		_UIManager.ShowDialogPanel();
		
		_DialogManager.headerLabel.text = "CONNECTION REQUEST";
		_DialogManager.descriptionLabel.text = "DO YOU WISH TO CONNECT TO "+ m_Displayname +"?";
		_DialogManager.HideAllDialogContents();

		_DialogManager.headerLabel.gameObject.SetActive(true);
		_DialogManager.descriptionLabel.gameObject.SetActive(true);
		
		
		_DialogManager.yesButton.SetActive(true);
		_DialogManager.noButton.SetActive(true);
		_DialogManager.nobuttonFunction = "DismissConnection";
		_DialogManager.yesbuttonFunction = "ConnectToPeer";
		_DialogManager.objectToNotify = this.gameObject;
	}
	
	/// <summary>
	/// On decline, this clears the role and connection flags and marks the rejection, so later
	/// connection events are ignored. It then tells the plugin to reject and restarts the peer
	/// search after one second.
	/// </summary>
	public void DismissConnection()
	{
		HideDialogPanel();
		IsConnectionEstablished = false;
		IsHost = false;
		m_IsConnectionRejected = true;
		BluetoothPlugin.Reject();
		
		Invoke("FindPeers",1.0f);
	}
	void FindPeers()
	{
		
		if(_UILocalMultiPlayer)
		{
			_UILocalMultiPlayer.FindPeers();
		}
		
	}
	
	/// <summary>
	/// Accepting makes this side the host before it connects to the stored peer name.
	/// ParseOpponentInfo later checks this role against the opponent's H field.
	/// </summary>
	void ConnectToPeer()
	{
		m_IsConnectionRejected = false;
		IsHost = true;
		HideDialogPanel();
		BluetoothPlugin.Connect(m_Displayname);
	}
	
	/// <summary>
	/// Uses the same deferred pattern with a 0.3 s delay; the OK button calls
	/// DismissonnectionEstablishedDialog by name.
	/// </summary>
	public void ShowConnectionEstablishedDialog(string inDisplayName)
	{
		if(UIManager.instance.uiState == UIState.LocalMultiPlayer)
		{
			m_Displayname = inDisplayName;
			HideDialogPanel();
			Invoke("InvokeShowConnectionEstablishedDialog",0.3f);
		}
	}
	
	void InvokeShowConnectionEstablishedDialog()
	{
		UIManager _UIManager = UIManager.instance;
		DialogManager _DialogManager = _UIManager.dialogManger;
		_UIManager.ShowDialogPanel();
		
		_DialogManager.HideAllDialogContents();
		_DialogManager.headerLabel.text = "CONNECTION ESTABLISHED";
		_DialogManager.descriptionLabel.text = "CONNECTED TO "+ m_Displayname +"";
		
		_DialogManager.okbuttonFunction = "DismissonnectionEstablishedDialog";
		_DialogManager.objectToNotify = this.gameObject;
		
		_DialogManager.headerLabel.gameObject.SetActive(true);
		_DialogManager.descriptionLabel.gameObject.SetActive(true);
		_DialogManager.okButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// After OK is pressed, the host goes on to chapter selection. The client shows the waiting
	/// status half a second later, and UpdateLevelUILabels hides it again when HOST_READY arrives.
	/// </summary>
	void DismissonnectionEstablishedDialog()
	{
		HideDialogPanel();
		if(IsHost)
		{
			ShowSelectChapterPage();
		}
		else
		{
			Invoke("InvokeWaitingDialog",0.5f);
		}
	}
	
	public void ShowSelectChapterPage()
	{
		if(_UILocalMultiPlayer)
		{
			_UILocalMultiPlayer.FindPeersButton.SetActive(false);
			_UILocalMultiPlayer.SelectChapterButton.SetActive(true);
			_UILocalMultiPlayer.SelectChapterLabel.GetComponent<UILabel>().text = "SELECT CHAPTER";
			_UILocalMultiPlayer.StartButton.SetActive(false);
		}
	}
	
	void InvokeWaitingDialog()
	{
		if(_UILocalMultiPlayer)
		{
			_UILocalMultiPlayer.WaitStatus.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unlike the other connection dialogs, this one is also accepted while a dialog screen is
	/// showing. The message is stored for the delayed builder.
	/// </summary>
	public void ShowConnectionFailureDialog(string inMessage)
	{
		if(UIManager.instance.uiState == UIState.LocalMultiPlayer || UIManager.instance.uiState== UIState.DialogScreen)
		{
			HideDialogPanel();
			
			m_ErrorMessage = inMessage;
			Invoke("InvokeShowConnectionFailureDialog",0.1f);
		 }
	}
	
	void InvokeShowConnectionFailureDialog()
	{
		UIManager _UIManager = UIManager.instance;
		DialogManager _DialogManager = _UIManager.dialogManger;
		_UIManager.ShowDialogPanel();
		
		_DialogManager.HideAllDialogContents();
		_DialogManager.headerLabel.text = "CONNECTION FAILURE";
		_DialogManager.descriptionLabel.text = m_ErrorMessage +"";
		
		_DialogManager.okbuttonFunction = "DismissConnectionFailureDialog";
		_DialogManager.objectToNotify = this.gameObject;

		_DialogManager.headerLabel.gameObject.SetActive(true);
		_DialogManager.descriptionLabel.gameObject.SetActive(true);
		_DialogManager.okButton.gameObject.SetActive(true);
	}
	
	void DismissConnectionFailureDialog()
	{
		HideDialogPanel();
	}
	
	/// <summary>
	/// The dialog appears half a second later, and its OK button calls HideDialogPanel by name.
	/// </summary>
	public void UnableToFindPeerDialog()
	{
		if(UIManager.instance.uiState == UIState.LocalMultiPlayer)
		{
			Invoke("UnableToFindPeerDialogMsg",0.5f);
		}
	}
	
	void UnableToFindPeerDialogMsg()
	{
		if(UIManager.instance)
		{
			UIManager _UIManager = UIManager.instance;
			_UIManager.ShowDialogPanel();
			DialogManager _DialogManager = _UIManager.dialogManger;
			
			_DialogManager.HideAllDialogContents();
			_DialogManager.headerLabel.text = "NO PEERS FOUND";
			_DialogManager.descriptionLabel.text = "UNABLE TO FIND PEERS, PLEASE TRY AGAIN LATER";
			
			_DialogManager.okbuttonFunction = "HideDialogPanel";
			_DialogManager.objectToNotify = this.gameObject;
			
			
			_DialogManager.headerLabel.gameObject.SetActive(true);
			_DialogManager.descriptionLabel.gameObject.SetActive(true);
			_DialogManager.okButton.gameObject.SetActive(true);
			
		}
	}
	
	void HideDialogPanel()
	{
		if(UIManager.instance)
		UIManager.instance.HideDialogPanel();
	}
	
	/// <summary>
	/// Ignored while refreshing or after a rejection; otherwise the given name becomes the local
	/// display name that SendPlayerInfo sends.
	/// </summary>
	public void OnConnectionEstablished(string inDisplayName)
	{
		if (m_IsRefreshing || m_IsConnectionRejected) {
			return;
		}
		
		_player_display_name = inDisplayName;
	}
	
	/// <summary>
	/// Acts only if a connection was established, so a drop before the info exchange raises no
	/// dialog.
	/// </summary>
	public void OnConnectionLost()
	{
		if(IsConnectionEstablished)
		{
			m_IsConnectionLost = true;
			HandleOnConnectionLost();
		}
	}
	
	public void OnConnectedToReject()
	{
	}
	
	/// <summary>
	/// Clears the session flags, then branches on game state. In a race, the lost-connection dialog
	/// is queued for 0.1 s and the HUD quits the game. In the garage, the selected level is
	/// reloaded and the multiplayer UI is reset. In any state other than InGame, the dialog follows
	/// after 1 s. If anything throws, the local multiplayer panel is loaded after 1 s.
	/// </summary>
	public void HandleOnConnectionLost()
	{
		try
		{
			IsRaceStartted = false;
			IsConnectionEstablished = false;
			IsHost = false;
			
			if(_UILocalMultiPlayer)
				_UILocalMultiPlayer.WaitStatus.SetActive(false);
			
			if(GlobalManager.instance.m_eGameState == EGameState.InGame)
			{
				Invoke("InvokeShowConnectionLostDialog",0.1f);
				
				if(_UIGameSceneHUDInstance)
					_UIGameSceneHUDInstance.QuitMyGame();
				return;
			}
			else if(GlobalManager.instance.m_eGameState == EGameState.Garage)
			{
				UIManager.instance.LoadSelectedLevel();
				DisableUIComponents();
			}
			
			
			IsHost = false;
			
			Invoke("InvokeShowConnectionLostDialog",1.0f);
		}
		catch(Exception e)
		{
			Invoke("LoadLocalMultiplayerPanel",1.0f);
		}
	}
	
	void LoadLocalMultiplayerPanel()
	{
		if(UIManager.instance)
		{
			UIManager.instance.SetUIState(UIState.LocalMultiPlayer);
			UIManager.instance.mainMenu.gameObject.SetActive(false);
			UIManager.instance.LoadSelectedLevel();
		}
	}
	
	/// <summary>
	/// Resets the multiplayer screen to its pre-connection look: peer search shown; the start
	/// button, chapter controls and labels hidden.
	/// </summary>
	public void DisableUIComponents()
	{
		if(_UILocalMultiPlayer)
		{
			_UILocalMultiPlayer.FindPeersButton.SetActive(true);
			_UILocalMultiPlayer.StartButton.SetActive(false);
			_UILocalMultiPlayer.SelectChapterButton.SetActive(false);
			_UILocalMultiPlayer.SelectChapterLabel.GetComponent<UILabel>().text = "SELECT CHAPTER";
			_UILocalMultiPlayer.ChapterLabel.SetActive(false);
			_UILocalMultiPlayer.LevelLabel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the chosen chapter and level, e.g. 'SELECTED CHAPTER :2', and hides the waiting
	/// status.
	/// </summary>
	void UpdateLevelUILabels()
	{
		if(_UILocalMultiPlayer)
		{
			_UILocalMultiPlayer.WaitStatus.SetActive(false);
			
			_UILocalMultiPlayer.ChapterLabel.SetActive(true);
			_UILocalMultiPlayer.LevelLabel.SetActive(true);
			_UILocalMultiPlayer.ChapterLabel.GetComponent<UILabel>().text = "SELECTED CHAPTER :" + PreferenceManager.selectedChapter;
			_UILocalMultiPlayer.LevelLabel.GetComponent<UILabel>().text = "SELECTED LEVEL :" + PreferenceManager.selectedLevel;
		}
	}
	
	/// <summary>
	/// Clears the connection, waiting and rejection flags, then lets the multiplayer UI run its
	/// failure handling.
	/// </summary>
	public void OnConnectionRequestFailure()
	{
		IsConnectionEstablished = false;
		m_WaitingToConnect = false;
		m_IsConnectionRejected = false;
		
		if(_UILocalMultiPlayer)
			_UILocalMultiPlayer.InvokeConnectionFailure();
	}
	
	/// <summary>
	/// Its OK button calls LoadGarage by name.
	/// </summary>
	void InvokeShowConnectionLostDialog()
	{
		UIManager _UIManager = UIManager.instance;
		if(_UIManager)
		{
			DialogManager _DialogManager = _UIManager.dialogManger;
			_UIManager.ShowDialogPanel();
			
			_DialogManager.HideAllDialogContents();
			_DialogManager.headerLabel.text = "SOMETHING WENT WRONG";
			_DialogManager.descriptionLabel.text = "CONNECTION GOT LOST WITH THE OPPONENT!";
			
			_DialogManager.okbuttonFunction = "LoadGarage";
			_DialogManager.objectToNotify = this.gameObject;
			
			_DialogManager.headerLabel.gameObject.SetActive(true);
			_DialogManager.descriptionLabel.gameObject.SetActive(true);
			_DialogManager.okButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides the dialog and, when a HUD is set, leaves through the HUD's QuitGame.
	/// </summary>
	public void LoadGarage()
	{
		HideDialogPanel();
		if(_UIGameSceneHUDInstance)
			_UIGameSceneHUDInstance.QuitGame();
	}
	
	/// <summary>
	/// Builds the info message without sending it. For a host it looks like
	/// '&lt;OPPONENT_INFO&gt;:&lt;OPPONENT_NAME&gt;-Racer,&lt;OPPONENT_CAR&gt;-3,Y-&lt;props&gt;,H-1'.
	/// ParseOpponentInfo on the other side reads the four comma fields by position.
	/// </summary>
	public string SendPlayerInfo()
	{
		string hostLiteral = "1";
		
		if(!IsHost)
			hostLiteral = "0";
		
		string outgoingMessage = BluetoothConstants.RESPONSE_TYPE_OPPONENT_INFO + string.Empty + BluetoothConstants.SEPERATOR_COLON +
								BluetoothConstants.OPPONENT_NAME+BluetoothConstants.SEPERATOR_HIPHEN+ _player_display_name +BluetoothConstants.SEPERATOR_COMMA +
								BluetoothConstants.OPPONENT_CAR+BluetoothConstants.SEPERATOR_HIPHEN+PreferenceManager.SelectedCar +BluetoothConstants.SEPERATOR_COMMA+
								"Y-" + PreferenceManager.CarProperties + BluetoothConstants.SEPERATOR_COMMA+
								"H"+BluetoothConstants.SEPERATOR_HIPHEN+hostLiteral;
		return outgoingMessage;
	}
	
	/// <summary>
	/// Each value is the text between its field's first and second hyphen, and Int32.Parse throws
	/// on a non-numeric H value. Matching roles, with both sides claiming host or both claiming
	/// client, or an earlier rejection resets everything and reports failure. Otherwise this side
	/// takes the opposite role: opponent H-0 keeps a local host as host, and any value other than 0
	/// or 1 makes this side host. On success the connection is marked established, the dialog is
	/// shown and the UI's pending failure Invoke is cancelled.
	/// </summary>
	public void ParseOpponentInfo(string msg)
	{
		string[] infoFields = msg.Split(BluetoothConstants.SEPERATOR_COMMA);
		
		_opponent_display_name = infoFields[0].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
		_opponent_car = infoFields[1].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
		_opponent_car_properties =  infoFields[2].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1];
		
		int opponentIsHost = Int32.Parse( infoFields[3].Split(BluetoothConstants.SEPERATOR_HIPHEN)[1] );
		
		if((opponentIsHost == 1 && IsHost) || (opponentIsHost == 0 && !IsHost) || m_IsConnectionRejected)
		{
			IsConnectionEstablished = false;
			IsHost = false;
			m_WaitingToConnect = false;
			m_IsConnectionRejected = false;
			DisableUIComponents();
			
			if(_UILocalMultiPlayer)
				_UILocalMultiPlayer.InvokeConnectionFailure();
			return;
		}
		else if(opponentIsHost == 1)
		{
			IsHost = false;
		}
		else
		{
			IsHost = true;
		}
		
		if(IsHost)
		{
			if(_UILocalMultiPlayer)
			{
				_UILocalMultiPlayer.SelectChapterButton.SetActive(true);
				_UILocalMultiPlayer.SelectChapterLabel.GetComponent<UILabel>().text = "SELECT CHAPTER";
			}
		}
		
		
		_UILocalMultiPlayer.FindPeersButton.SetActive(false);
		UIManager.instance.SetUIState(UIState.LocalMultiPlayer);
		
		IsConnectionEstablished = true;
		ShowConnectionEstablishedDialog(_opponent_display_name);
		
		if(_UILocalMultiPlayer)
			_UILocalMultiPlayer.CancelInvoke("InvokeConnectionFailure");
	}
	
	public Vector3 GetVectorFromString(string inVecString)
	{
		// Expects exactly "x,y,z" as made by GetStringFromVector, in the invariant culture.
		string[] arrayStr = inVecString.Split(BluetoothConstants.SEPERATOR_COMMA);
		return new Vector3(
			x:float.Parse(arrayStr[0], CultureInfo.InvariantCulture),
			y:float.Parse(arrayStr[1], CultureInfo.InvariantCulture),
			z:float.Parse(arrayStr[2], CultureInfo.InvariantCulture)
			);
	}
	
	/// <summary>
	/// Reads 'x,y,z,w' in the order GetQuaternionFromString's counterpart writes them; fewer than
	/// four fields throws on the array index.
	/// </summary>
	public Quaternion GetQuaternionFromString(string inVecString)
	{
		string[] arrayStr = inVecString.Split(BluetoothConstants.SEPERATOR_COMMA);
		return new Quaternion(
			x:float.Parse(arrayStr[0], CultureInfo.InvariantCulture),
			y:float.Parse(arrayStr[1], CultureInfo.InvariantCulture),
			z:float.Parse(arrayStr[2], CultureInfo.InvariantCulture),
			w:float.Parse(arrayStr[3], CultureInfo.InvariantCulture)
			);
	}
	
	public string GetStringFromVector(Vector3 inVector)
	{
		// Floats are written with the invariant culture, so the decimal separator is never a comma.
		return inVector.x.ToString(CultureInfo.InvariantCulture) + BluetoothConstants.SEPERATOR_COMMA +
					inVector.y.ToString(CultureInfo.InvariantCulture) + BluetoothConstants.SEPERATOR_COMMA +
					inVector.z.ToString(CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Writes x, y, z and w in the order GetQuaternionFromString reads them.
	/// </summary>
	public string GetStringFromQuaternion(Quaternion inQuaternion)
	{
		return inQuaternion.x.ToString(CultureInfo.InvariantCulture) + BluetoothConstants.SEPERATOR_COMMA +
					inQuaternion.y.ToString(CultureInfo.InvariantCulture) + BluetoothConstants.SEPERATOR_COMMA +
					inQuaternion.z.ToString(CultureInfo.InvariantCulture) + BluetoothConstants.SEPERATOR_COMMA +
					inQuaternion.w.ToString(CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// HandlePauseResume and HandleCarObjects have empty bodies, so calling them changes nothing.
	/// </summary>
	public void HandlePauseResume(bool IsPaused)
	{}
	
	public void HandleCarObjects(bool IsPaused)
	{}

}
