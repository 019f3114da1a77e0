// Stands in for the native Bluetooth peer plug-in: the game's calls to the device, and the host's side that reports to BluetoothManager by SendMessage as the native code does.
using System.Collections.Generic;
using UnityEngine;

public static class BluetoothPlugin
{
	/// <summary>Every message sent over the link, in order.</summary>
	public static readonly List<string> Outgoing = new List<string>();
	public static bool Searching { get; private set; }
	public static bool Connected { get; private set; }
	/// <summary>The peer being connected to or linked with.</summary>
	public static string Peer { get; private set; }

	static BluetoothPlugin()
	{
		EngineHost.Resetting += Reset;
	}

	public static void Reset()
	{
		Outgoing.Clear();
		Searching = false;
		Connected = false;
		Peer = null;
	}

	public static void StartSearch()
	{
		Searching = true;
		Debug.Log("BT: searching for peers");
	}

	/// <summary>Accepts or asks for a connection with the peer.</summary>
	public static void Connect(string peerName)
	{
		Searching = false;
		Peer = peerName;
		Debug.Log("BT: connect " + peerName);
	}

	public static void Reject()
	{
		Debug.Log("BT: reject " + Peer);
		Peer = null;
	}

	public static void Disconnect()
	{
		Debug.Log("BT: disconnect " + Peer);
		Connected = false;
		Peer = null;
	}

	/// <summary>Sends a message to the peer; without a link it is dropped and false returned.</summary>
	public static bool Send(string message)
	{
		if (!Connected)
		{
			Debug.Log("BT: no link, dropped " + message);
			return false;
		}
		Outgoing.Add(message);
		Debug.Log("BT> " + message);
		return true;
	}

	/// <summary>Host: a message from the peer arrives; without a link it is dropped.</summary>
	public static void Deliver(string message)
	{
		if (!Connected)
		{
			Debug.Log("BT: no link, dropped incoming " + message);
			return;
		}
		BluetoothManager.Instance._IncomingMessage = message;
		Notify("InvokeParseResponse", null);
	}

	/// <summary>Host: a peer asks to connect.</summary>
	public static void ConnectionRequest(string peerName)
	{
		Peer = peerName;
		Notify("ShowConnectionRequestDialog", peerName);
	}

	/// <summary>Host: the link is up; the plug-in reports this device's display name, which BluetoothManager keeps as the player's.</summary>
	public static void ConnectionEstablished(string displayName)
	{
		Searching = false;
		Connected = true;
		Notify("OnConnectionEstablished", displayName);
	}

	public static void ConnectionLost()
	{
		Connected = false;
		Peer = null;
		Notify("OnConnectionLost", null);
	}

	public static void NoPeersFound()
	{
		Searching = false;
		Notify("UnableToFindPeerDialog", null);
	}

	public static void ConnectionFailure(string message)
	{
		Searching = false;
		Connected = false;
		Peer = null;
		Notify("ShowConnectionFailureDialog", message);
	}

	static void Notify(string method, string arg)
	{
		GameObject target = BluetoothManager.Instance.gameObject;
		if (arg == null)
			target.SendMessage(method);
		else
			target.SendMessage(method, arg);
	}
}
