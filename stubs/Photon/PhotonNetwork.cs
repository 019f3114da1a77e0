// Stands in for PUN 1.x's PhotonNetwork: the local client's state against PhotonServer; results arrive as callbacks on a later frame, as in PUN.
using System;
using UnityEngine;

public static class PhotonNetwork
{
	/// <summary>
	/// These three flags are only stored, and nothing in this stub reads them. In PUN they drive
	/// scene sync on LoadLevel, packet CRC checks and removal of a leaving player's networked
	/// objects.
	/// </summary>
	public static bool automaticallySyncScene { get; set; }
	public static bool CrcCheckEnabled { get; set; }
	public static bool autoCleanUpPlayerObjects { get; set; }

	static PeerState state = PeerState.PeerCreated;
	static PhotonPlayer local = new PhotonPlayer(true, -1, string.Empty);
	static Room current;
	static int session;

	static PhotonNetwork()
	{
		EngineHost.Resetting += ResetClient;
	}

	internal static void ResetClient()
	{
		state = PeerState.PeerCreated;
		local = new PhotonPlayer(true, -1, string.Empty);
		current = null;
		session++;
	}

	public static PeerState connectionStateDetailed
	{
		get { return state; }
	}

	public static bool connected
	{
		get { return state == PeerState.JoinedLobby || state == PeerState.Joined; }
	}

	public static bool insideLobby
	{
		get { return state == PeerState.JoinedLobby; }
	}

	public static bool inRoom
	{
		get { return state == PeerState.Joined; }
	}

	public static Room room
	{
		get { return current; }
	}

	public static PhotonPlayer player
	{
		get { return local; }
	}

	public static string playerName
	{
		get { return local.name; }
		set { local.name = value; }
	}

	public static bool isMasterClient
	{
		get { return local.isMasterClient; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return current != null ? current.players.ToArray() : new PhotonPlayer[] { local }; }
	}

	public static int countOfPlayersOnMaster
	{
		get { return PhotonServer.LobbyPlayers.Count + (insideLobby ? 1 : 0); }
	}

	/// <summary>Connects and joins the default lobby (OnConnectedToPhoton, OnJoinedLobby); an unreachable server fails after PhotonServer.ConnectTimeout.</summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != PeerState.PeerCreated)
			return false;
		state = PeerState.Connecting;
		Debug.Log("PUN: connecting, version " + gameVersion);
		if (PhotonServer.Reachable)
		{
			Later(delegate
			{
				state = PeerState.JoinedLobby;
				Send("OnConnectedToPhoton");
				Send("OnJoinedLobby");
				Send("OnReceivedRoomListUpdate");
			});
		}
		else
		{
			Later(delegate
			{
				state = PeerState.PeerCreated;
				Send("OnFailedToConnectToPhoton");
				Send("OnDisconnectedFromPhoton");
			}, PhotonServer.ConnectTimeout);
		}
		return true;
	}

	public static void Disconnect()
	{
		if (state == PeerState.PeerCreated)
			return;
		session++;
		if (current != null)
			PhotonServer.RemoveFromRoom(local);
		current = null;
		local.ID = -1;
		state = PeerState.PeerCreated;
		PhotonServer.Enqueue(delegate { Send("OnDisconnectedFromPhoton"); });
	}

	/// <summary>Joins an open, visible room with space, else OnPhotonRandomJoinFailed.</summary>
	public static bool JoinRandomRoom()
	{
		if (!InLobby("JoinRandomRoom"))
			return false;
		Later(delegate
		{
			Room found = PhotonServer.Rooms.Find(r => r.open && r.visible && r.HasSpace);
			if (found == null)
				Send("OnPhotonRandomJoinFailed");
			else
				Enter(found, false);
		});
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		// typedLobby and the options' cleanupCacheOnLeave are ignored here, while PUN sends both
		// with the create request.
		RoomOptions options = roomOptions ?? new RoomOptions();
		return CreateRoom(roomName, options.isVisible, options.isOpen, options.maxPlayers, null, null);
	}

	/// <summary>
	/// customRoomProperties and propsToListInLobby are dropped here, whereas PUN sets them on the
	/// new room and lists the named ones in the lobby.
	/// </summary>
	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, ExitGames.Client.Photon.Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!InLobby("CreateRoom"))
			return false;
		string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
		Later(delegate
		{
			if (PhotonServer.FindRoom(name) != null)
				Send("OnPhotonCreateRoomFailed");
			else
				Enter(PhotonServer.NewRoom(name, isVisible, isOpen, maxPlayers), true);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!InLobby("JoinRoom"))
			return false;
		Later(delegate
		{
			Room found = PhotonServer.FindRoom(roomName);
			if (found == null || !found.open || !found.HasSpace)
				Send("OnPhotonJoinRoomFailed");
			else
				Enter(found, false);
		});
		return true;
	}

	/// <summary>Leaves the room and returns to the lobby (OnLeftRoom, then OnJoinedLobby).</summary>
	public static bool LeaveRoom()
	{
		if (!inRoom)
			return false;
		Later(delegate
		{
			PhotonServer.RemoveFromRoom(local);
			current = null;
			local.ID = -1;
			state = PeerState.JoinedLobby;
			Send("OnLeftRoom");
			Send("OnJoinedLobby");
			Send("OnReceivedRoomListUpdate");
		});
		return true;
	}

	/// <summary>The rooms the lobby lists: the visible ones, closed or full included; none outside the lobby.</summary>
	public static RoomInfo[] GetRoomList()
	{
		if (!insideLobby)
			return new RoomInfo[0];
		return PhotonServer.Rooms.FindAll(r => r.visible).ConvertAll<RoomInfo>(r => r).ToArray();
	}

	public static void LoadLevel(string levelName)
	{
		// This stub only loads the level and never reads automaticallySyncScene. PUN's LoadLevel,
		// called by the master client with that flag set, also makes the room's other clients load
		// the same level.
		Application.LoadLevel(levelName);
	}

	static void Enter(Room target, bool created)
	{
		local.ID = PhotonServer.NextId();
		PhotonServer.AddToRoom(target, local);
		current = target;
		state = PeerState.Joined;
		if (created)
			Send("OnCreatedRoom");
		Send("OnJoinedRoom");
	}

	static bool InLobby(string operation)
	{
		if (!insideLobby)
			Debug.LogError("PUN: " + operation + " needs the lobby; state is " + state);
		return insideLobby;
	}

	/// <summary>Queues the server's answer to an operation; it is dropped if the client disconnected or its state moved on meanwhile.</summary>
	static void Later(Action answer, float delay = 0f)
	{
		int sent = session;
		PeerState from = state;
		PhotonServer.Enqueue(delegate
		{
			if (sent == session && from == state)
				answer();
		}, delay);
	}

	static void Send(string method, object arg = null)
	{
		PhotonServer.SendCallback(method, arg);
	}
}
