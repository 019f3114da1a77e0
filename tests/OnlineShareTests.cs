// Online race over Photon and Facebook/Twitter shares, wallpaper and Facebook rooms, through the garage and race scenes.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RacingGameKit;
using UnityEngine;
using Xunit;

public class OnlineShareTests
{
	/// <summary>
	/// Path prefixes end with a slash so child names can be appended directly: P is the online
	/// multiplayer panel, D the cloned dialog under the UI camera, O the car orbit panel and Hud
	/// the race HUD camera.
	/// </summary>
	const string P = "UIRoot/OnlineMultiPlayer/", D = "UIRoot/Camera/Dialog(Clone)/", O = "UIRoot/CarOrbit/", Hud = "GameSceneHUD/Camera/";
	const string Race = "UIRoot/CarSelectionRoot/CarSelection/Race";

	/// <summary>
	/// Returns the new data folder so that callers can look at files written there.
	/// </summary>
	static string ToCarSelection()
	{
		string data = Harness.Start("Garage");
		Harness.Click("UIRoot/MainMenu/MultiPlayer");
		Harness.Click("UIRoot/MultiPlayer/Online");
		return data;
	}

	/// <summary>GO TO LOBBY from the online car selection; the server answers on the next frames.</summary>
	static void Lobby()
	{
		// Each call restarts the engine on a new folder, so calling Lobby again in the middle of a
		// test drops any room joined before.
		ToCarSelection();
		Harness.Click(Race);
		EngineHost.Run(0.3f);
	}

	static void Join()
	{
		// The same button reads JOIN ROOM in the lobby and LEAVE ROOM inside a room, so Join only
		// joins when called from the lobby; inside a room it opens the leave dialog instead.
		Harness.Click(P + "LeaveRoom");
		EngineHost.Run(0.3f);
	}

	/// <summary>
	/// Collects the text of every label under the named list in child order, so a row holding
	/// several labels adds several entries.
	/// </summary>
	static string[] Rows(string list) { return Harness.Find(P + list).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

	/// <summary>The local player hosts GuestRoom with Bob and presses START; returns Bob.</summary>
	static PhotonPlayer ToRace(float loading = 0.5f)
	{
		Lobby();
		Join();
		// Bob joins after the local player, so the local player stays master and is offered START
		// now that two players are in the room.
		PhotonPlayer bob = PhotonServer.AddRemotePlayer("Bob", "GuestRoom");
		EngineHost.Run(0.3f);
		UnityEngine.Random.InitSeed(35);	// the master draws level 1, the race the test track holds
		Harness.Click(P + "Start");
		// With loading at 0 the method returns while the race scene is still loading.
		EngineHost.Run(loading);
		return bob;
	}

	static Race_Manager Manager() { return Harness.Find("_RaceManager").GetComponent<Race_Manager>(); }

	/// <summary>
	/// Counts the subscribers of the private static OnFacebookLoggedIn delegate by reflection, and
	/// gives 0 when the delegate is null.
	/// </summary>
	static int Handlers() { return ((Delegate)typeof(UIOnlineMultiPlayer).GetField("OnFacebookLoggedIn", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList().Length ?? 0; }

	[Fact]
	public void LobbyRoomAndStart()
	{
		Lobby();
		// Taken before the race starts so that the drop by one after the scene change can be
		// checked.
		int handlers = Handlers();
		Assert.False(Harness.Shown(D));
		Assert.Equal("JOIN ROOM", Harness.Label(P + "LeaveRoom"));
		Assert.True(Harness.Shown(P + "RoomList"));
		Join();
		// No room was listed, so the join ends up in GuestRoom.
		Assert.Equal("GuestRoom", PhotonNetwork.room.name);
		Harness.Click(P + "LeaveRoom");
		Assert.Equal("LEAVE ROOM", Harness.Label(D + "Header"));
		// No keeps the player in the room; only Yes leaves and brings the lobby back.
		Harness.Click(D + "No");
		Assert.True(PhotonNetwork.inRoom);
		Harness.Click(P + "LeaveRoom");
		Harness.Click(D + "Yes");
		EngineHost.Run(0.3f);
		Assert.True(PhotonNetwork.insideLobby);
		Assert.Equal("JOIN ROOM", Harness.Label(P + "LeaveRoom"));

		Join();
		Assert.Equal("LEAVE ROOM", Harness.Label(P + "LeaveRoom"));
		// A player alone in the room is not offered START.
		Assert.False(Harness.Shown(P + "Start"));
		PhotonServer.AddRemotePlayer("Bob", "GuestRoom");
		EngineHost.Run(0.3f);
		Assert.Equal(new[] { "GUEST", "Bob" }, Rows("PlayerList"));
		// The first row, the local player shown as GUEST, is coloured red.
		Assert.Equal(Color.red, Harness.Find(P + "PlayerList").GetComponentInChildren<UILabel>().color);
		Assert.True(Harness.Shown(P + "Start"));
		UIOnlineMultiPlayer.OnPlayerDisconnectedFromRoomEvent();	// another player's leave refreshes the list and asks nothing
		EngineHost.Run(0.2f);
		Assert.False(Harness.Shown(D));
		Assert.Equal(new[] { "GUEST", "Bob" }, Rows("PlayerList"));

		UnityEngine.Random.InitSeed(35);
		Harness.Click(P + "Start");
		// The room is closed as soon as START is pressed, before any frame runs.
		Assert.False(PhotonNetwork.room.open);
		EngineHost.Run(1f);
		Assert.Equal("Track_1", Application.loadedLevelName);
		Assert.Equal(handlers - 1, Handlers());	// the garage's panel is gone and no longer called
		Assert.Equal(1, PreferenceManager.selectedLevel);
		Assert.Equal(EGameState.InGame, GlobalManager.instance.m_eGameState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InRaceControlReachesEveryClient()
	{
		PhotonPlayer bob = ToRace();
		// Bob has not reported ready yet, so the countdown is held and the HUD says it is waiting.
		Assert.False(Manager().isCounting);
		Assert.Equal("WAITING FOR OTHER PLAYER(S)", Harness.Label(Hud + "GameStatus"));
		// Bob's ready report reaches the master as an RPC, and 6 s of frames lets the countdown
		// finish and the race start.
		PhotonServer.RemoteRPC(bob.ID, "NotifyRaceReadyToMaster", bob.ID, true);
		EngineHost.Run(6f);
		Assert.True(Manager().IsRaceStarted);

		// Pause and resume sent by the remote player each take effect on this client within one
		// frame.
		PhotonServer.RemoteRPC(bob.ID, "PauseGame");
		EngineHost.Frame();
		Assert.True(Harness.Shown(Hud + "PauseScreen"));
		PhotonServer.RemoteRPC(bob.ID, "ResumeGame");
		EngineHost.Frame();
		Assert.False(Harness.Shown(Hud + "PauseScreen"));
		Assert.Equal(EInGameState.RaceGoingOn, GameManager.instance.m_eInGameState);

		// In online mode, Quit on the local pause screen leads back to the garage's room list
		// while staying in the lobby, not to the main menu.
		Harness.Key(KeyCode.Escape);
		Harness.Click(Hud + "PauseScreen/Table/Quit");
		EngineHost.Run(1f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.True(Harness.Shown(P + "RoomList"));
		Assert.Equal(UIState.OnlineMultiPlayer, UIManager.instance.uiState);
		Assert.True(PhotonNetwork.insideLobby);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StartNeedsTheMasterClientAndTwoPlayers()
	{
		Lobby();
		Join();
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.False(Harness.Shown(P + "Start"));
		Harness.Find(P).SendMessage("StartGame");
		// Sending StartGame directly gets past the hidden button, but it only shows NO OPPONENT
		// and the room stays open.
		Assert.Equal("NO OPPONENT", Harness.Label(D + "Header"));
		Assert.True(PhotonNetwork.room.open);

		// the race starts only once every player of the room is ready
		PhotonPlayer bob = PhotonServer.AddRemotePlayer("Bob", "GuestRoom"), cid = PhotonServer.AddRemotePlayer("Cid", "GuestRoom");
		EngineHost.Run(0.2f);
		PhotonServer.RemoteRPC(bob.ID, "UpdateRaceReadyStatusInMasterServer", bob.ID, true);
		PhotonServer.RemoteRPC(cid.ID, "UpdateRaceReadyStatusInMasterServer", cid.ID, true);
		EngineHost.Run(0.2f);
		// Two ready remote players are not enough while the master itself has not reported ready.
		Assert.False(PhotonManager.SharedInstance.m_CanStartRace);
		PhotonManager.SharedInstance.SendReadyStatus(PhotonNetwork.player, true);
		EngineHost.Frame();
		Assert.True(PhotonManager.SharedInstance.m_CanStartRace);

		// Lobby restarts the engine, so this half begins from a fresh connection.
		Lobby();
		// Other already holds one player, and joining it makes two with the remote creator as
		// master, so the local player gets no START and StartGame leaves the room open.
		PhotonServer.CreateRemoteRoom("Other", 1, 4);
		Join();
		Assert.Equal(2, PhotonNetwork.room.playerCount);
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.False(Harness.Shown(P + "Start"));
		Harness.Find(P).SendMessage("StartGame");
		Assert.True(PhotonNetwork.room.open);
	}

	[Fact]
	public void JoinRoomNumbersTheNewRoomWhenRoomsExist()
	{
		Lobby();
		// GuestRoom exists but is closed, so the join opens a new room whose name is GuestRoom
		// followed by digits.
		PhotonServer.CreateRemoteRoom("GuestRoom", 2, 4).open = false;	// a game already started there
		Join();
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.Matches("^GuestRoom[0-9]+$", PhotonNetwork.room.name);
	}

	/// <summary>
	/// Without Bob's ready report the countdown is still held at 38 s and has been released by 42
	/// s; if Bob leaves, it is released within 1 s.
	/// </summary>
	[Theory]
	[InlineData(false, 38f, false)]
	[InlineData(false, 42f, true)]
	[InlineData(true, 1f, true)]
	public void UnreadyPlayersHoldTheCountingFor40Seconds(bool opponentLeaves, float seconds, bool counting)
	{
		PhotonPlayer bob = ToRace();
		if (opponentLeaves) PhotonServer.RemoveRemotePlayer(bob.ID);
		EngineHost.Run(seconds);
		// isCounting alone turns false once the countdown is over, so a started race also counts
		// as released.
		Assert.Equal(counting, Manager().isCounting || Manager().IsRaceStarted);
	}

	[Fact]
	public void IsRoomExistsAnswersOnlyInsideTheLobby()
	{
		Lobby();
		PhotonServer.CreateRemoteRoom("Other", 1, 4);
		// IsRoomExists answers from the lobby's room list, so once inside a room it answers false
		// even for the room that was joined.
		Assert.True(PhotonManager.SharedInstance.IsRoomExists("Other"));
		Assert.False(PhotonManager.SharedInstance.IsRoomExists("Nope"));
		// With Other listed, Join enters it instead of creating GuestRoom.
		Join();
		Assert.Equal("Other", PhotonNetwork.room.name);
		Assert.False(PhotonManager.SharedInstance.IsRoomExists("Other"));
	}

	[Theory]
	[InlineData(false, "FAILED TO CONNECT TO SERVER")]
	[InlineData(true, "FAILED TO CONNECT TO LOBBY")]
	public void ATimeOutResetsTheModeAndReturnsToTheMainMenu(bool reachable, string header)
	{
		ToCarSelection();
		PhotonServer.Reachable = reachable;
		// SendMessage runs no frame, unlike Harness.Click, so the second tap arrives before the
		// connection has settled.
		Harness.Find(Race).SendMessage("OnClick");
		if (reachable) Harness.Find(P + "LeaveRoom").SendMessage("OnClick");	// JOIN ROOM tapped while still connecting
		// 10.5 s of frames is enough for the time-out to fire and show the failure dialog.
		EngineHost.Run(10.5f);
		Assert.Equal(header, Harness.Label(D + "Header"));
		Harness.Click(D + "Ok");
		// Ok also sets the game mode back to None and leaves Photon disconnected, as well as
		// returning to the main menu.
		Assert.Equal(EGameMode.None, GlobalManager.instance.m_eGameMode);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
		Assert.True(Harness.Shown("UIRoot/MainMenu"));
		Assert.False(Harness.Shown(P));
		Assert.False(PhotonNetwork.connected);
	}

	static string Orbit()
	{
		string data = ToCarSelection();
		// FreeCam opens the car orbit view, which holds the share and wallpaper buttons.
		Harness.Click("UIRoot/CarSelectionRoot/CarSelection/FreeCam");
		return data;
	}

	[Theory]
	[InlineData("FacebookShare", false, "DONE", "UPLOADED SUCCESSFULLY")]
	[InlineData("FacebookShare", true, "OOPS!", "UPLOADED FAILED. SOMETHING WENT WRONG!")]
	[InlineData("TwitterShare", false, "DONE", "UPLOADED SUCCESSFULLY")]
	[InlineData("TwitterShare", true, "OOPS!", "UPLOADED FAILED. SOMETHING WENT WRONG!")]
	public void ShareReportsItsResult(string button, bool refuse, string result, string detail)
	{
		Orbit();
		// Both services get the same flag, so each case holds whichever button is pressed.
		FacebookService.Refuse = TwitterService.Refuse = refuse;
		Harness.Click(O + button);
		// All three labels are settled within the click's single frame: the header keeps PLEASE
		// WAIT while the description and loading labels carry the outcome.
		Assert.Equal("PLEASE WAIT", Harness.Label(D + "Header"));
		Assert.Equal(result, Harness.Label(D + "Description"));
		Assert.Equal(detail, Harness.Label(D + "Loading"));
		var posts = button == "FacebookShare" ? FacebookService.Posts : TwitterService.Posts;
		Assert.Equal(refuse ? 0 : 1, posts.Count);
		// Only the first two bytes of the posted photo are checked.
		if (!refuse) Assert.Equal(new byte[] { 0xFF, 0xD8 }, posts[0].photo.Take(2));
		// The screenshot kept for sharing is cleared for both services, whether the post succeeded
		// or was refused.
		Assert.Null(FacebookManager.screenshot ?? TwitterManager.screenshot);
		// After 2.1 s the dialog has closed itself and the UI is back in orbit mode.
		EngineHost.Run(2.1f);
		Assert.False(Harness.Shown(D));
		Assert.Equal(UIState.CarOrbitMode, UIManager.instance.uiState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WallpaperCaptureAlternatesItsFile()
	{
		string data = Orbit();
		// Wallpaper switches the screen to portrait and hides the share and wallpaper buttons
		// while the shot is framed.
		Harness.Click(O + "Wallpaper");
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.False(Harness.Shown(O + "FacebookShare") || Harness.Shown(O + "TwitterShare") || Harness.Shown(O + "Wallpaper"));
		Camera cam = Harness.Find("GarageCamera").GetComponent<Camera>();
		// A field of view changed before Capture is set back to 60 afterwards.
		cam.fieldOfView = 40f;
		Harness.Click(O + "Capture");
		// On an empty folder the first capture writes Screenshot2.jpg and stores id 2, and the
		// next writes Screenshot1.jpg and stores 1, so the two files alternate.
		Assert.True(File.Exists(Path.Combine(data, "Screenshot2.jpg")));
		Assert.Equal(2, PreferenceManager.lockScreenWallpaperID);
		Assert.Equal(60f, cam.fieldOfView);
		Assert.False(Harness.Shown(O + "FreeCam"));
		// The hidden buttons, FreeCam included, come back after about half a second.
		EngineHost.Run(0.6f);
		Assert.True(Harness.Shown(O + "FreeCam") && Harness.Shown(O + "FacebookShare") && Harness.Shown(O + "TwitterShare") && Harness.Shown(O + "Wallpaper"));
		Harness.Find("UIRoot").SendMessage("CaptureScreenshot");
		Assert.True(File.Exists(Path.Combine(data, "Screenshot1.jpg")));
		Assert.Equal(1, PreferenceManager.lockScreenWallpaperID);
	}

	[Fact]
	public void FindRoomsListsTheRoomsThatExistAndJoinDeletesTheRequest()
	{
		Lobby();
		// Before login the button reads FB LOGIN and FindRooms is hidden.
		Assert.Equal("FB LOGIN", Harness.Label(P + "FBLogin"));
		Assert.False(Harness.Shown(P + "FindRooms"));
		// PrivateRoom asks the player to log in, and Yes logs in within the frame and shows
		// FindRooms.
		Harness.Click(P + "PrivateRoom");
		Harness.Click(D + "Yes");
		Assert.False(Harness.Shown(D));
		Assert.Equal("FB LOGOUT", Harness.Label(P + "FBLogin"));
		Assert.True(Harness.Shown(P + "FindRooms"));

		PhotonServer.CreateRemoteRoom("BobRoom", 1, 4);
		string kept = FacebookService.AddAppRequest("Bob", "join", "BobRoom");
		// Cid's request names a room that does not exist, so FindRooms lists only BobRoom and
		// deletes Cid's request while keeping Bob's.
		FacebookService.AddAppRequest("Cid", "join", "GoneRoom");
		Harness.Click(P + "FindRooms");
		Assert.Equal(new[] { "BobRoom" }, Rows("RoomList"));
		Assert.Equal(new[] { kept }, FacebookService.AppRequests.Select(r => r.id));

		// Joining from the list deletes the request that led to the room.
		Harness.Click(P + "RoomList/Row(Clone)");
		EngineHost.Run(0.3f);
		Assert.Equal("BobRoom", PhotonNetwork.room.name);
		Assert.Empty(FacebookService.AppRequests);
		// Invite sends a request whose data is the current room's name.
		Harness.Click(P + "PlayerList/Invite");
		Assert.Equal("BobRoom", FacebookService.SentRequests.Single().data);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ARepeatedRequestIsDeleted()
	{
		Lobby();
		// Logging in directly on the service skips the login dialog.
		FacebookService.Login(null);
		PhotonServer.CreateRemoteRoom("BobRoom", 1, 4);
		string kept = FacebookService.AddAppRequest("Bob", "join", "BobRoom");
		// Both requests name the same room, so the first is kept, the repeat is deleted and the
		// room is listed once.
		FacebookService.AddAppRequest("Cid", "join", "BobRoom");
		Harness.Find(P).SendMessage("FindPrivateRooms");
		Assert.Equal(new[] { "BobRoom" }, Rows("RoomList"));
		Assert.Equal(new[] { kept }, FacebookService.AppRequests.Select(r => r.id));
	}

	[Fact]
	public void TheSuccessFlagIsOneShot()
	{
		Harness.Start("Garage");
		UIManager.instance.ShowDialogPanel();
		FacebookManager.sharedOnFacebookSuccessfully = true;
		FacebookManager.Instance.CheckShareStatus();
		Assert.Equal("UPLOADED SUCCESSFULLY", Harness.Label(D + "Loading"));
		// The first check uses up the success flag, so a second check with no new share reports
		// failure.
		FacebookManager.Instance.CheckShareStatus();
		Assert.Equal("UPLOADED FAILED. SOMETHING WENT WRONG!", Harness.Label(D + "Loading"));

		// in a race the level end screen's dialog takes the report
		GlobalManager.instance.SetGameState(EGameState.InGame);
		// A level end screen built here with its own dialog child receives the report in the
		// InGame state, with the race's wording.
		UILevelEndScreen end = new GameObject("LevelEnd").AddComponent<UILevelEndScreen>();
		end.dialogManger = NGUITools.AddChild(end.gameObject, (GameObject)Resources.Load("UIPrefabs/Dialog")).GetComponent<DialogManager>();
		FacebookManager.sharedOnFacebookSuccessfully = true;
		FacebookManager.Instance.CheckShareStatus();
		Assert.Equal("SHARED SUCCESSFULLY", end.dialogManger.loadingLabel.text);
		FacebookManager.Instance.CheckShareStatus();
		Assert.Equal("COULD NOT SHARE ON FACEBOOK!", end.dialogManger.loadingLabel.text);
		// This dialog also hides itself after about 2 s.
		EngineHost.Run(2.1f);
		Assert.False(end.dialogManger.gameObject.activeSelf);
	}

	[Fact]
	public void TheGarageDialogIsClosedOnlyWhileItIsStillTheScreen()
	{
		Orbit();
		Harness.Click(O + "FacebookShare");
		// After the dialog is hidden by hand and the orbit view is left, the timed close must not
		// switch the UI state back to orbit mode.
		UIManager.instance.HideDialogPanel();
		Harness.Click(O + "FreeCam");	// the player leaves the orbit view within the 2 s
		EngineHost.Run(2.1f);
		Assert.Equal(UIState.CarSelection, UIManager.instance.uiState);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LosingFocusLeavesARaceStillLoadingAndWarnsInARunningOne(bool running)
	{
		PhotonPlayer bob = ToRace(0f);
		if (running)
		{
			PhotonServer.RemoteRPC(bob.ID, "NotifyRaceReadyToMaster", bob.ID, true);
			EngineHost.Run(6f);
		}
		// Focus is lost for 1 s: a race still loading goes back to the garage's room list, while a
		// running race stays on the track and shows LOST CONNECTION.
		EngineHost.AppMessage("OnApplicationFocus", false);
		EngineHost.Run(1f);
		EngineHost.AppMessage("OnApplicationFocus", true);
		EngineHost.Frame();
		Assert.Equal(running ? "Track_1" : "Garage", Application.loadedLevelName);
		if (running) Assert.Equal("LOST CONNECTION", Harness.Label(Hud + "Dialog(Clone)/Header"));
		else Assert.True(Harness.Shown(P + "RoomList"));
	}

	[Theory]
	[InlineData(true, "", "2/2")]
	[InlineData(false, "BOB GOT DISCONNECTED", "1/2")]
	public void OtherPlayersRaceAsRacersOfTheRace(bool bobFinishesFirst, string notice, string standing)
	{
		PhotonPlayer bob = ToRace();
		PhotonServer.RemoteRPC(bob.ID, "NotifyRaceReadyToMaster", bob.ID, true);
		// 10 s covers the countdown and some racing before Bob reports his finish, or doesn't.
		EngineHost.Run(10f);
		if (bobFinishesFirst) PhotonServer.RemoteRPC(bob.ID, "InformRacerFinished", bob.ID, 5.0f);
		EngineHost.Frame();
		// If Bob finished first, leaving shows no notice and he stays ahead, so the local player
		// ends 2/2; if he leaves unfinished, the disconnect is announced and the local player ends
		// 1/2.
		PhotonServer.RemotePlayerLeavesRoom(bob.ID);   // a racer who has finished leaves without a notice
		EngineHost.Run(0.2f);
		// The status label is read only while shown, so a hidden label counts as empty.
		Assert.Equal(notice, Harness.Shown(Hud + "GameStatus") ? Harness.Label(Hud + "GameStatus") : "");
		Manager().CompleteLap();
		Manager().CompleteLap();
		EngineHost.Run(0.2f);
		Assert.Equal(standing, Harness.Label(Hud + "LevelEndScreen/Standing"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
