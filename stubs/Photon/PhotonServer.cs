// Stands in for the Photon cloud server: in-process rooms and remote players, message delivery on later frames, and the host's controls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PhotonServer
{
	/// <summary>Host: when false a connection attempt does not complete; it fails after ConnectTimeout seconds.</summary>
	public static bool Reachable = true;
	public static float ConnectTimeout = 15f;
	public static readonly List<Room> Rooms = new List<Room>();
	/// <summary>Remote players connected to the master server but in no room.</summary>
	public static readonly List<PhotonPlayer> LobbyPlayers = new List<PhotonPlayer>();

	static int lastId;
	static float clock;
	static List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();
	static GameObject driver;

	static PhotonServer()
	{
		EngineHost.Resetting += Reset;
	}

	public static void Reset()
	{
		Reachable = true;
		Rooms.Clear();
		LobbyPlayers.Clear();
		queue.Clear();
		lastId = 0;
		PhotonNetwork.ResetClient();
	}

	/// <summary>Host: a remote player connects; into the named room (created if missing) or, with no room name, onto the master server. Null if the room is closed or full.</summary>
	public static PhotonPlayer AddRemotePlayer(string name, string roomName = null)
	{
		PhotonPlayer player = new PhotonPlayer(false, NextId(), name);
		if (string.IsNullOrEmpty(roomName))
		{
			LobbyPlayers.Add(player);
			return player;
		}
		Room room = FindRoom(roomName) ?? NewRoom(roomName, true, true, 0);
		if (!room.open || !room.HasSpace)
		{
			Debug.Log("PUN server: " + name + " may not join " + room);
			return null;
		}
		AddToRoom(room, player);
		Enqueue(delegate
		{
			if (PhotonNetwork.room == room && room.players.Contains(player))
				SendCallback("OnPhotonPlayerConnected", player);
		});
		return player;
	}

	/// <summary>Host: a visible, open room of `players` remote players, as the lobby lists it.</summary>
	public static Room CreateRemoteRoom(string name, int players, int maxPlayers = 4)
	{
		if (FindRoom(name) != null)
			return null;
		Room room = NewRoom(name, true, true, maxPlayers);
		for (int i = 0; i < players; i++)
		{
			int id = NextId();
			AddToRoom(room, new PhotonPlayer(false, id, "Player" + id));
		}
		return room;
	}

	/// <summary>Host: a remote player disconnects from the server.</summary>
	public static bool RemoveRemotePlayer(int id)
	{
		return Depart(id, false);
	}

	/// <summary>Host: a remote player leaves his room and stays on the master server.</summary>
	public static bool RemotePlayerLeavesRoom(int id)
	{
		return Depart(id, true);
	}

	/// <summary>Host: a player of the local client's room sends an RPC; it runs on the scene's views that have the method.</summary>
	public static bool RemoteRPC(int senderId, string methodName, params object[] args)
	{
		PhotonPlayer sender = FindRemote(senderId);
		Room room = PhotonNetwork.room;
		if (sender == null || room == null || sender.room != room)
			return false;
		Enqueue(delegate
		{
			if (PhotonNetwork.room != room)
				return;
			foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView)))
				view.Execute(methodName, args, true);
		});
		return true;
	}

	static bool Depart(int id, bool toLobby)
	{
		PhotonPlayer player = FindRemote(id);
		if (player == null)
			return false;
		Room room = player.room;
		if (room == null)
		{
			if (!toLobby)
				LobbyPlayers.Remove(player);
			return !toLobby;
		}
		bool watched = PhotonNetwork.room == room;
		PhotonPlayer newMaster = RemoveFromRoom(player);
		if (toLobby)
			LobbyPlayers.Add(player);
		if (watched)
		{
			Enqueue(delegate
			{
				if (PhotonNetwork.room != room)
					return;
				if (newMaster != null)
					SendCallback("OnMasterClientSwitched", newMaster);
				SendCallback("OnPhotonPlayerDisconnected", player);
			});
		}
		return true;
	}

	static PhotonPlayer FindRemote(int id)
	{
		PhotonPlayer found = LobbyPlayers.Find(p => p.ID == id);
		foreach (Room room in Rooms)
			found = found ?? room.players.Find(p => p.ID == id && !p.isLocal);
		return found;
	}

	internal static int NextId()
	{
		return ++lastId;
	}

	internal static Room FindRoom(string name)
	{
		return Rooms.Find(r => r.name == name);
	}

	internal static Room NewRoom(string name, bool visible, bool open, int maxPlayers)
	{
		Room room = new Room();
		room.name = name;
		room.visible = visible;
		room.open = open;
		room.maxPlayers = maxPlayers;
		Rooms.Add(room);
		return room;
	}

	internal static void AddToRoom(Room room, PhotonPlayer player)
	{
		player.room = room;
		room.players.Add(player);
		if (room.master == null)
			room.master = player;
	}

	/// <summary>Takes a player out of his room; an empty room closes. Returns the new master when the master left.</summary>
	internal static PhotonPlayer RemoveFromRoom(PhotonPlayer player)
	{
		Room room = player.room;
		player.room = null;
		room.players.Remove(player);
		if (room.players.Count == 0)
		{
			Rooms.Remove(room);
			room.master = null;
			return null;
		}
		if (room.master != player)
			return null;
		room.master = room.players[0];
		foreach (PhotonPlayer p in room.players)
			if (p.ID < room.master.ID)
				room.master = p;
		return room.master;
	}

	/// <summary>Runs the action on the driver's Update of a later frame (after `delay` seconds of game time).</summary>
	internal static void Enqueue(Action action, float delay = 0f)
	{
		if (!driver)
		{
			driver = new GameObject("PhotonMono");
			driver.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(driver);
		}
		queue.Add(new KeyValuePair<float, Action>(clock + delay, action));
	}

	internal static void Tick(float dt)
	{
		clock += dt;
		List<Action> due = new List<Action>();
		for (int i = 0; i < queue.Count; i++)
		{
			if (queue[i].Key <= clock)
			{
				due.Add(queue[i].Value);
				queue.RemoveAt(i--);
			}
		}
		foreach (Action action in due)
			action();
	}

	/// <summary>Calls a PUN callback by name on every script of the scene, as PUN does.</summary>
	internal static void SendCallback(string method, object arg = null)
	{
		HashSet<GameObject> done = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour script in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
		{
			if (!script || !done.Add(script.gameObject))
				continue;
			if (arg == null)
				script.gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else
				script.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>Hidden driver that delivers the server's messages once per frame.</summary>
public class PhotonHandler : MonoBehaviour
{
	void Update()
	{
		PhotonServer.Tick(Time.deltaTime);
	}
}
