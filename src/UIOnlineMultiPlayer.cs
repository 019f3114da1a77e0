/*
 * Drives the online multiplayer panel: a lobby view with a random-room join, a room view listing
 * the players, and private rooms found through Facebook app requests, with PhotonManager doing the
 * networking. Static events, raised by the static *Event methods, reach whichever panel subscribed
 * in Start, so callers need no reference to the panel. Most prompts reuse UIManager's shared
 * DialogManager: each hides all dialog contents, fills the labels, enables the widgets it needs
 * and names a method on this GameObject to call back by string. The lists playerList and
 * privateRoomList own the instantiated row objects, which are destroyed and rebuilt on each
 * refresh.
 */
using Photon;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIOnlineMultiPlayer : Photon.MonoBehaviour
{
    public UIOnlineMultiPlayer()
    {
    }

    /// <summary>
    /// These events are static, so every instance shares one subscriber set; they fire through the
    /// matching static *Event methods below, which do nothing when no handler is attached.
    /// </summary>
    public static event PUNEventHandler OnPlayerListUpdate;

    public static event PUNEventHandler OnPlayerDisconnectedFromRoom;

    public static event PUNEventHandler OnMeDisconnectedFromRoom;

    public static event PUNEventHandler OnLobbyJoined;

    public static event PUNEventHandler OnRoomJoined;

    public static event PUNEventHandler OnFacebookLoggedIn;

    /// <summary>
    /// Runs each time the panel is shown: it finds the PhotonManager object by tag and re-enables
    /// its component, and hides Start and Find Rooms until the lobby or room handlers turn them on.
    /// </summary>
    private void OnEnable()
    {
        this.photonManagerGO = GameObject.FindGameObjectWithTag("PhotonManager");
        // If no object carries the PhotonManager tag, the component is left as it was.
        if (this.photonManagerGO)
        {
            this.photonManager = this.photonManagerGO.GetComponent<PhotonManager>();
            this.photonManager.enabled = true;
        }
        this.startButton.SetActive(false);
        this.FindRoomsButton.SetActive(false);
        // Destroys rows left over from a previous visit to the panel.
        for (int i = 0; i < this.playerList.Count; i++)
        { 
            UnityEngine.Object.Destroy(this.playerList[i].gameObject);
        }

        if (PhotonManager.SharedInstance)
        { 
        }

        UIOnlineMultiPlayer.SharedInstance = this;
        // Calls UpdatePlayerCountInLobby by name, first after 1 second and then every 5 seconds.
        this.InvokeRepeating("UpdatePlayerCountInLobby", 1f, 5f);
        this.leaveRoomButton.SetActive(true);
    }

    private void Awake()
    {
        // Publishes this instance through SharedInstance as soon as it loads; OnEnable sets it
        // again each time the panel is shown.
        UIOnlineMultiPlayer.SharedInstance = this;
    }

    private void Start()
    {
        // Handlers are added in Start and removed in OnDestroy, so a destroyed panel is not called.
        UIOnlineMultiPlayer.OnPlayerListUpdate += new PUNEventHandler(this.InvokeUpdate);
        // A player leaving the room needs the same row rebuild as a list update, so both events
        // share InvokeUpdate.
        UIOnlineMultiPlayer.OnPlayerDisconnectedFromRoom += new PUNEventHandler(this.InvokeUpdate);
        UIOnlineMultiPlayer.OnMeDisconnectedFromRoom += new PUNEventHandler(this.GoToMainMenu);
        UIOnlineMultiPlayer.OnLobbyJoined += new PUNEventHandler(this.JoiningNewRandomRoom);
        UIOnlineMultiPlayer.OnRoomJoined += new PUNEventHandler(this.JoinedRandomRoom);
        UIOnlineMultiPlayer.OnFacebookLoggedIn += new PUNEventHandler(this.FacebookLoggedIn);
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        // A newly built delegate removes the one added in Start because C# delegates with the same
        // target and method compare equal.
        UIOnlineMultiPlayer.OnPlayerListUpdate -= new PUNEventHandler(this.InvokeUpdate);
        UIOnlineMultiPlayer.OnPlayerDisconnectedFromRoom -= new PUNEventHandler(this.InvokeUpdate);
        UIOnlineMultiPlayer.OnMeDisconnectedFromRoom -= new PUNEventHandler(this.GoToMainMenu);
        UIOnlineMultiPlayer.OnLobbyJoined -= new PUNEventHandler(this.JoiningNewRandomRoom);
        UIOnlineMultiPlayer.OnRoomJoined -= new PUNEventHandler(this.JoinedRandomRoom);
        UIOnlineMultiPlayer.OnFacebookLoggedIn -= new PUNEventHandler(this.FacebookLoggedIn);
    }

    /// <summary>
    /// Subscribed to OnLobbyJoined but has an empty body; the lobby layout comes from
    /// HandleOnJoinedLobby, which OnLeftRoom calls directly.
    /// </summary>
    private void JoiningNewRandomRoom()
    {
    }

    /// <summary>
    /// Puts the panel into the lobby layout: room list shown, player list and Start hidden, and the
    /// shared button labelled JOIN ROOM to match LeaveRoom's branch for a player outside a room.
    /// </summary>
    public void HandleOnJoinedLobby()
    {
        UIManager.instance.HideDialogPanel();
        UIManager.instance.SetUIState(UIState.OnlineMultiPlayer);
        this.leaveRoomButton.SetActive(true);
        this.startButton.SetActive(false);
        this.leaveRoomUILabel.text = "JOIN ROOM";
        this.RoomList.SetActive(true);
        this.PlayerList.SetActive(false);
        // Private rooms come from Facebook requests, so Find Rooms is shown only while the
        // Facebook session is valid.
        if (FacebookManager.Instance.IsSessionValid())
        {
            this.facebookLoginUILabel.text = "FB LOGOUT";
            this.FindRoomsButton.SetActive(true);
        }
        else
        {
            this.facebookLoginUILabel.text = "FB LOGIN";
            this.FindRoomsButton.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for OnRoomJoined. It does nothing unless the game is in the Garage state, so a join
    /// event during a race leaves this panel alone; otherwise it switches to the player list.
    /// </summary>
    public void JoinedRandomRoom()
    {
        if (GlobalManager.instance.m_eGameState != EGameState.Garage)
        {
            return;
        }

        // Any exception from these UI or Facebook steps is swallowed, so the steps after a failing
        // one are skipped without notice.
        try
        {
            this.leaveRoomUILabel.text = "LEAVE ROOM";
            UIManager.instance.HideDialogPanel();
            this.RoomList.SetActive(false);
            this.PlayerList.SetActive(true);
            this.FindRoomsButton.SetActive(false);
            // Looks up a Facebook request by the current room's name and deletes it, so a room the
            // player has entered is not offered again as a private room; a null result is skipped.
            FBRequest request = FacebookManager.Instance.GetFBRequest(PhotonManager.SharedInstance.GetCurrentRoomName());
            if (request != null)
            {
                FacebookManager.Instance.DeleteAppRequest(request.RequestId);
            }

        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Find Rooms is offered after login only while the player sits in the lobby; inside a room or
    /// with no lobby connection it stays hidden.
    /// </summary>
    public void FacebookLoggedIn()
    {
        UIManager.instance.HideDialogPanel();
        this.facebookLoginUILabel.text = "FB LOGOUT";
        if (PhotonManager.SharedInstance.IsinRoom())
        {
            this.FindRoomsButton.SetActive(false);
        }
        else if (PhotonManager.SharedInstance.IsinLobby())
        {
            this.FindRoomsButton.SetActive(true);
        }
        else
        {
            this.FindRoomsButton.SetActive(false);
        }
    }

    private void StartGame()
    {
        Debug.Log("UIOnlineMultiplayer:StartGame()");
        // Only the master client can start the match; on other clients the click only logs.
        if (PhotonManager.SharedInstance.IsMasterClient())
        {
            PhotonManager.SharedInstance.StartGame();
        }
    }

    /// <summary>
    /// Unlike StartGame, this calls PhotonManager.StartGame without the master-client check.
    /// </summary>
    private void HideDialogAndStartGame()
    { 
        PhotonManager.SharedInstance.StartGame();
    }

    private void CreatePrivateRoom()
    {
        // With no Facebook session the player is asked to log in; with a session nothing further
        // happens here.
        if (!FacebookManager.Instance.IsSessionValid())
        {
            this.ShowFBLoginDialog();
        }
        else
        {
        }
    }

    private void ShowFBLoginDialog()
    {
        UIManager instance = UIManager.instance;
        DialogManager dialogManger = instance.dialogManger;
        instance.ShowDialogPanel();
        dialogManger.headerLabel.text = "PLEASE LOGIN";
        dialogManger.descriptionLabel.text = "YOU HAVE NOT LOGGED IN TO FACEBOOK. DO YOU WISH TO LOGIN NOW?";
        dialogManger.HideAllDialogContents();
        dialogManger.headerLabel.gameObject.SetActive(true);
        dialogManger.descriptionLabel.gameObject.SetActive(true);
        dialogManger.yesButton.SetActive(true);
        dialogManger.noButton.SetActive(true);
        // Yes calls LoginFacebook and No calls HideDialogPanel on objectToNotify, both looked up
        // by name, so renaming either method silently breaks the dialog.
        dialogManger.nobuttonFunction = "HideDialogPanel";
        dialogManger.yesbuttonFunction = "LoginFacebook";
        dialogManger.objectToNotify = this.gameObject;
    }

    private void LoginFacebook()
    {
        FacebookManager.Instance.Login();
    }

    private void InviteFriends()
    {
        FacebookManager.Instance.ShowAppRequestDialog();
    }

    private void FindPrivateRooms()
    {
        // Only sends the request; the rows are built in OnRecievedAppRequests, which reads
        // FacebookManager.FBRequestList.
        FacebookManager.Instance.GetAppRequests();
    }

    private void UpdatePlayerCountInLobby()
    {
        // countOfPlayersOnMaster is Photon's count of players connected to the master server, that
        // is, not inside a room.
        this.playersInLobby.text = PhotonNetwork.countOfPlayersOnMaster.ToString();
    }

    /// <summary>
    /// Rebuilds the private-room rows from FacebookManager.FBRequestList. A request whose room
    /// still exists on Photon and is not yet listed gets a row whose click sends JoinSelectedRoom
    /// with that row; any other request is deleted on Facebook. Example: requests for rooms A, A
    /// and B where B has closed give a single row A, and both the second A request and the B
    /// request are deleted.
    /// </summary>
    public void OnRecievedAppRequests()
    {
        this.RoomList.SetActive(true);
        this.PlayerList.SetActive(false);
        UIManager.instance.HideDialogPanel();
        this.privatetableCount = FacebookManager.Instance.FBRequestList.Count;
        if (this.privatetableCount != 0)
        {
            for (int i = 0; i < this.privateRoomList.Count; i++)
            {
                UnityEngine.Object.Destroy(this.privateRoomList[i].gameObject);
            }

            // The list must be emptied after the destroy loop because IsRoomAlreadyEntered scans
            // it; stale entries would make live rooms look already listed.
            this.privateRoomList.Clear();
            for (int j = 0; j < this.privatetableCount; j++)
            {
                if (PhotonManager.SharedInstance.IsRoomExists(FacebookManager.Instance.FBRequestList[j].RoomName) && !this.IsRoomAlreadyEntered(FacebookManager.Instance.FBRequestList[j].RoomName))
                {
                    GameObject row = NGUITools.AddChild(this.privateTableList.gameObject, this.rowPrefab);
                    this.privateRoomList.Add(row);
                    // playerName is reused as scratch for the new row's label.
                    this.playerName = row.GetComponentInChildren<UILabel>();
                    row.GetComponent<UIButtonMessage>().target = this.gameObject;
                    row.GetComponent<UIButtonMessage>().functionName = "JoinSelectedRoom";
                    if (this.playerName)
                    {
                        this.playerName.text = FacebookManager.Instance.FBRequestList[j].RoomName;
                    }

                    // Lays the table out again after each added row so the rows do not overlap.
                    this.privateTableList.repositionNow = true;
                    this.privateTableList.Reposition();
                }
                else
                {
                    FacebookManager.Instance.DeleteAppRequest(FacebookManager.Instance.FBRequestList[j].RequestId);
                }
            }
        }
        else
        {
            // With no requests the earlier rows are left in place and a one-button dialog reports
            // it; OK calls DismissDialog.
            UIManager.instance.ShowDialogPanel();
            DialogManager dialogManger = UIManager.instance.dialogManger;
            dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.text = "NO PRIVATE ROOMS";
            dialogManger.descriptionLabel.text = "No Private Rooms Available";
            dialogManger.okbuttonFunction = "DismissDialog";
            dialogManger.objectToNotify = this.gameObject;
            dialogManger.headerLabel.gameObject.SetActive(true);
            dialogManger.descriptionLabel.gameObject.SetActive(true);
            dialogManger.okButton.SetActive(true);
        }
    }

    /// <summary>
    /// Compares the room name with the label text of rows already built. string.Compare with no
    /// options is case-sensitive, so "Room" and "room" count as different rooms.
    /// </summary>
    private bool IsRoomAlreadyEntered(string inRoomName)
    {
        foreach (GameObject current in this.privateRoomList)
        {
            if (string.Compare(current.GetComponentInChildren<UILabel>().text, inRoomName) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Receives the clicked row from UIButtonMessage, joins the Photon room named by its label and
    /// shows a loading dialog whose text is the detailed connection state read once at this moment.
    /// </summary>
    private void JoinSelectedRoom(GameObject go)
    {
        if (go.GetComponentInChildren<UILabel>())
        {
            PhotonManager.SharedInstance.JoinTheGivenRoom(go.GetComponentInChildren<UILabel>().text);
            UIManager.instance.ShowDialogPanel();
            DialogManager dialogManger = UIManager.instance.dialogManger;
            dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.text = "JOINING ROOM " + go.GetComponentInChildren<UILabel>().text;
            dialogManger.loadingLabel.text = PhotonNetwork.connectionStateDetailed.ToString();
            dialogManger.loadingLabel.gameObject.SetActive(true);
            dialogManger.loaderSprite.gameObject.SetActive(true);
            dialogManger.headerLabel.gameObject.SetActive(true);
        }
    }

    public void DismissDialog()
    {
        this.HideDialogPanel();
    }

    public static void PlayerListUpdatedEvent()
    {
        if (UIOnlineMultiPlayer.OnPlayerListUpdate != null)
        {
            UIOnlineMultiPlayer.OnPlayerListUpdate();
        }
    }

    public static void OnPlayerDisconnectedFromRoomEvent()
    {
        if (UIOnlineMultiPlayer.OnPlayerDisconnectedFromRoom != null)
        {
            UIOnlineMultiPlayer.OnPlayerDisconnectedFromRoom();
        }
    }

    public static void OnMeDisconnectedFromRoomEvent()
    {
        if (UIOnlineMultiPlayer.OnMeDisconnectedFromRoom != null)
        {
            UIOnlineMultiPlayer.OnMeDisconnectedFromRoom();
        }
    }

    /// <summary>
    /// Raises OnLobbyJoined, which this panel handles with JoiningNewRandomRoom.
    /// </summary>
    public static void OnJoiningNewRandomRoomEvent()
    {
        if (UIOnlineMultiPlayer.OnLobbyJoined != null)
        {
            UIOnlineMultiPlayer.OnLobbyJoined();
        }
    }

    /// <summary>
    /// Raises OnRoomJoined, which drives JoinedRandomRoom on the subscribed panel.
    /// </summary>
    public static void OnJoinedRandomRoomEvent()
    {
        if (UIOnlineMultiPlayer.OnRoomJoined != null)
        {
            UIOnlineMultiPlayer.OnRoomJoined();
        }
    }

    public static void OnFacebookLoggedInEvent()
    {
        if (UIOnlineMultiPlayer.OnFacebookLoggedIn != null)
        {
            UIOnlineMultiPlayer.OnFacebookLoggedIn();
        }
    }

    /// <summary>
    /// One button serves both directions. Inside a room it asks for confirmation, and Yes calls
    /// LeaveCurrentRoom; outside a room it asks PhotonManager for a random room and shows a loading
    /// dialog.
    /// </summary>
    private void LeaveRoom()
    {
        if (PhotonManager.SharedInstance.IsinRoom())
        {
            UIManager instance = UIManager.instance;
            DialogManager dialogManger = instance.dialogManger;
            instance.ShowDialogPanel();
            dialogManger.headerLabel.text = "LEAVE ROOM";
            dialogManger.descriptionLabel.text = "ARE YOU SURE YOU WANT TO LEAVE THE ROOM ?";
            dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.gameObject.SetActive(true);
            dialogManger.descriptionLabel.gameObject.SetActive(true);
            dialogManger.yesButton.SetActive(true);
            dialogManger.noButton.SetActive(true);
            dialogManger.nobuttonFunction = "HideDialogPanel";
            dialogManger.yesbuttonFunction = "LeaveCurrentRoom";
            dialogManger.objectToNotify = this.gameObject;
        }
        else
        {
            Debug.Log(">>>>>>>//join room");
            bool joinRequestSent = PhotonManager.SharedInstance.JoinRandomRoom();
            UIManager.instance.ShowDialogPanel();
            DialogManager dialogManger = UIManager.instance.dialogManger;
            dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.text = "JOINING RANDOM ROOM";
            dialogManger.loadingLabel.text = "HOLD ON";
            dialogManger.loadingLabel.gameObject.SetActive(true);
            dialogManger.loaderSprite.gameObject.SetActive(true);
            dialogManger.headerLabel.gameObject.SetActive(true);
            // When the join request was not sent, HandleLobbyTimeOut runs after 10 seconds, which
            // shows a failure dialog and disconnects.
            if (!joinRequestSent)
            {
                this.Invoke("HandleLobbyTimeOut", 10f);
            }
        }
    }

    /// <summary>
    /// The dialog appears only if the UI is still in the OnlineMultiPlayer state, checked in
    /// LobbyTimeOutDialog, but the Photon disconnect happens in every case.
    /// </summary>
    private void HandleLobbyTimeOut()
    {
        this.LobbyTimeOutDialog();
        PhotonManager.SharedInstance.DisconnectFromPhoton();
    }

    private void LobbyTimeOutDialog()
    {
        if (UIManager.instance.uiState == UIState.OnlineMultiPlayer)
        {
            UIManager.instance.ShowDialogPanel();
            DialogManager dialogManger = UIManager.instance.dialogManger;
            dialogManger.HideAllDialogContents();
            dialogManger.headerLabel.text = "FAILED TO CONNECT TO LOBBY";
            dialogManger.descriptionLabel.text = "PLEASE TRY AGAIN LATER";
            // OK calls HideLobbyTimeOutDialog, which clears the game mode and returns to the main
            // menu.
            dialogManger.okbuttonFunction = "HideLobbyTimeOutDialog";
            dialogManger.okButton.gameObject.SetActive(true);
            dialogManger.descriptionLabel.gameObject.SetActive(true);
            dialogManger.headerLabel.gameObject.SetActive(true);
            dialogManger.objectToNotify = this.gameObject;
        }
    }

    private void HideLobbyTimeOutDialog()
    {
        // Clears the online mode that UIMultiPlayer set before going back to the main menu.
        GlobalManager.instance.SetGameMode(EGameMode.None);
        this.HideDialogPanel();
        UIManager.instance.BackToMainMenu();
    }

    /// <summary>
    /// Does nothing outside a room; inside one it restores the in-room layout with the button
    /// labelled LEAVE ROOM.
    /// </summary>
    public void ContinueInSameRoom()
    {
        if (PhotonManager.SharedInstance.IsinRoom())
        {
            this.leaveRoomButton.SetActive(true);
            this.leaveRoomUILabel.text = "LEAVE ROOM";
            UIManager.instance.HideDialogPanel();
            this.PlayerList.SetActive(true);
        }
    }

    /// <summary>
    /// The confirmation dialog is hidden before the loading dialog opens because both use the same
    /// shared panel. OnLeftRoom hides the loading dialog and rebuilds the lobby layout.
    /// </summary>
    private void LeaveCurrentRoom()
    {
        this.HideDialogPanel();
        UIManager.instance.SetUIState(UIState.OnlineMultiPlayer);
        PhotonManager.SharedInstance.LeaveRoom();
        UIManager.instance.ShowDialogPanel();
        DialogManager dialogManger = UIManager.instance.dialogManger;
        dialogManger.HideAllDialogContents();
        dialogManger.headerLabel.text = "LEAVING ROOM";
        dialogManger.loadingLabel.text = "HOLD ON";
        dialogManger.loadingLabel.gameObject.SetActive(true);
        dialogManger.loaderSprite.gameObject.SetActive(true);
        dialogManger.headerLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the leaving dialog and restores the lobby layout through HandleOnJoinedLobby.
    /// </summary>
    public void OnLeftRoom()
    {
        this.HideDialogPanel();
        this.HandleOnJoinedLobby();
        UIManager.instance.SetUIState(UIState.OnlineMultiPlayer);
    }

    private void HideDialogPanel()
    {
        UIManager.instance.HideDialogPanel();
    }

    /// <summary>
    /// Subscribed to OnMeDisconnectedFromRoom.
    /// </summary>
    public void GoToMainMenu()
    {
        this.GoBackToMainMenu();
    }

    private void GoBackToMainMenu()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>GoBackToMainMenu");
        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
            // Application.LoadLevel takes effect at the end of the frame, so the disable below
            // still runs before the scene changes.
            Application.LoadLevel("Garage");
        }

        // Turns off the PhotonManager component; OnEnable turns it back on the next time the panel
        // opens.
        this.photonManager.enabled = false;
    }

    /// <summary>
    /// Delays the rebuild by 0.1 seconds through Invoke by name; each event within that window
    /// schedules its own UpdatePlayerList call.
    /// </summary>
    public void InvokeUpdate()
    {
        try
        {
            this.Invoke("UpdatePlayerList", 0.1f);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Acts only while the player is in a room. It destroys every previous row, then creates one
    /// row per player from PhotonManager.PlayerList and colours the local player's name red. Start
    /// is shown only to the master client when at least two players are present: a master alone
    /// sees no Start, and a second player joining triggers this rebuild and enables it.
    /// </summary>
    public void UpdatePlayerList()
    {
        if (PhotonManager.SharedInstance.IsinRoom())
        {
            this.RoomList.SetActive(false);
            this.PlayerList.SetActive(true);

            try
            {
                // If PlayerCount throws, playerCount keeps its previous value and the loop below
                // uses that older count.
                this.playerCount = PhotonManager.SharedInstance.PlayerCount();
            }
            catch (Exception)
            {
            }

            for (int i = 0; i < this.playerList.Count; i++)
            {
                UnityEngine.Object.Destroy(this.playerList[i].gameObject);
            }

            this.playerList.Clear();
            for (int j = 0; j < this.playerCount; j++)
            {
                this.playerList.Add(NGUITools.AddChild(this.serverList.gameObject, this.rowPrefab));
                this.playerName = this.playerList[j].GetComponentInChildren<UILabel>();
                if (this.playerName)
                {
                    this.playerName.text = PhotonManager.SharedInstance.PlayerList()[j].name;
                    // The local player is found by name equality with GetCurrentPlayerName.
                    if (PhotonManager.SharedInstance.PlayerList()[j].name.Equals(PhotonManager.SharedInstance.GetCurrentPlayerName()))
                    {
                        this.playerName.color = Color.red;
                    }
                }
            }

            this.serverList.repositionNow = true;
            this.serverList.Reposition();
            if (PhotonManager.SharedInstance.IsMasterClient() && PhotonManager.SharedInstance.PlayerCount() >= 2)
            {
                this.startButton.SetActive(true);
            }
            else
            {
                this.startButton.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Prefab for both player rows and private-room rows; its child UILabel holds the name, and its
	/// UIButtonMessage is wired only for private-room rows.
	/// </summary>
	public GameObject rowPrefab;

	public GameObject startButton;

	public GameObject leaveRoomButton;

	public GameObject PrivateRoomButton;

	public GameObject FacebookLoginButton;

	public GameObject InviteFriendsButton;

	public GameObject FindRoomsButton;

	public UILabel playersInLobby;

	public UILabel leaveRoomUILabel;

	public UILabel facebookLoginUILabel;

	/// <summary>
	/// Scratch reference to the label of the row being built, not a name string.
	/// </summary>
	private UILabel playerName;

	public UITable serverList;

	public UITable privateTableList;

	public GameObject RoomList;

	public GameObject PlayerList;

	/// <summary>
	/// Rows currently under serverList, one per player, owned by UpdatePlayerList.
	/// </summary>
	private List<GameObject> playerList = new List<GameObject>();

	/// <summary>
	/// Rows under privateTableList; their label text is the room name that IsRoomAlreadyEntered and
	/// JoinSelectedRoom read.
	/// </summary>
	private List<GameObject> privateRoomList = new List<GameObject>();

	private GameObject photonManagerGO;

	/// <summary>
	/// Last player count read from PhotonManager; kept between refreshes.
	/// </summary>
	private int playerCount;

	private int privatetableCount;

	[HideInInspector]
	public PhotonManager photonManager;

	/// <summary>
	/// Points at the most recently loaded or enabled panel; this class does not reset it on
	/// destroy.
	/// </summary>
	public static UIOnlineMultiPlayer SharedInstance = null;
}
