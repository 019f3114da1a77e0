// Stands in for the Photon PUN 1.x data types (players, rooms, options, targets, states, stream, message info).
using System.Collections.Generic;

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name { get; set; }
	public bool isLocal { get; private set; }
	internal Room room;

	internal PhotonPlayer(bool isLocal, int id, string name)
	{
		this.isLocal = isLocal;
		ID = id;
		this.name = name;
	}

	public bool isMasterClient
	{
		get { return room != null && room.master == this; }
	}

	public override string ToString()
	{
		return "#" + ID + " '" + name + "'";
	}
}

/// <summary>A room as the server lists it; the server's own rooms are Room objects, so values are current.</summary>
public class RoomInfo
{
	public string name { get; internal set; }
	public bool open { get; internal set; }
	public bool visible { get; internal set; }
	public int maxPlayers { get; internal set; }
	internal List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;

	public int playerCount
	{
		get { return players.Count; }
	}

	internal bool HasSpace
	{
		get { return maxPlayers <= 0 || players.Count < maxPlayers; }
	}

	public override string ToString()
	{
		return "Room '" + name + "' " + playerCount + "/" + maxPlayers + (open ? " open" : " closed") + (visible ? "" : " hidden");
	}
}

public class Room : RoomInfo
{
	/// <summary>
	/// Setting open or visible here changes the room at once for everyone and checks nothing, while
	/// PUN sends the change to the server as a room property.
	/// </summary>
	public new bool open
	{
		get { return base.open; }
		set { base.open = value; }
	}

	public new bool visible
	{
		get { return base.visible; }
		set { base.visible = value; }
	}
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public bool cleanupCacheOnLeave = true;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered,
	OthersBuffered,
	AllViaServer
}

public enum PeerState
{
	Uninitialized,
	PeerCreated,
	Connecting,
	JoinedLobby,
	Joined
}

/// <summary>
/// Empty here, whereas PUN's PhotonStream carries isWriting, SendNext and ReceiveNext for view
/// serialisation.
/// </summary>
public class PhotonStream
{
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
}

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}
