using UnityEngine;

/// <summary>
/// The local two-player panel: looks for a peer over Bluetooth, exchanges player info once linked,
/// and lets the host pick the chapter and start the race. BluetoothManager drives its buttons and labels.
/// </summary>
public class UILocalMultiPlayer : MonoBehaviour
{
	public const float CONNECTION_TIMEOUT = 30f;

	public GameObject FindPeersButton;
	public GameObject SelectChapterButton;
	public GameObject SelectChapterLabel;
	public GameObject StartButton;
	public GameObject WaitStatus;
	public GameObject ChapterLabel;
	public GameObject LevelLabel;

	bool playerInfoSent;

	/// <summary>
	/// The panel opens again after the host has picked the level, so the host then gets the start button.
	/// </summary>
	void OnEnable()
	{
		BluetoothManager bluetoothManager = BluetoothManager.Instance;
		bluetoothManager._UILocalMultiPlayer = this;
		if (bluetoothManager.IsConnectionEstablished && bluetoothManager.IsHost)
			StartButton.SetActive(true);
	}

	/// <summary>
	/// Once linked, each side sends its player info once. The side that accepted the request is the host
	/// (ConnectToPeer) and speaks first; the other waits, learns its role from the host's info
	/// (ParseOpponentInfo) and answers as the guest.
	/// </summary>
	void Update()
	{
		BluetoothManager bluetoothManager = BluetoothManager.Instance;
		if (!BluetoothPlugin.Connected)
		{
			playerInfoSent = false;
		}
		else if (!playerInfoSent && (bluetoothManager.IsHost || bluetoothManager.IsConnectionEstablished))
		{
			playerInfoSent = true;
			BluetoothPlugin.Send(bluetoothManager.SendPlayerInfo());
		}
	}

	public void CleanUpLocalMultiplayerScreen()
	{
		FindPeersButton.SetActive(true);
		SelectChapterButton.SetActive(false);
		SelectChapterLabel.GetComponent<UILabel>().text = "SELECT CHAPTER";
		StartButton.SetActive(false);
		WaitStatus.SetActive(false);
		ChapterLabel.SetActive(false);
		LevelLabel.SetActive(false);
	}

	/// <summary>
	/// Without a link within CONNECTION_TIMEOUT seconds the search counts as failed.
	/// </summary>
	public void FindPeers()
	{
		BluetoothPlugin.StartSearch();
		CancelInvoke("InvokeConnectionFailure");
		Invoke("InvokeConnectionFailure", CONNECTION_TIMEOUT);
	}

	public void InvokeConnectionFailure()
	{
		CancelInvoke("InvokeConnectionFailure");
		BluetoothPlugin.Disconnect();
		CleanUpLocalMultiplayerScreen();
		BluetoothManager.Instance.ShowConnectionFailureDialog("UNABLE TO CONNECT TO THE OPPONENT, PLEASE TRY AGAIN");
	}

	void SelectChapter()
	{
		gameObject.SetActive(false);
		UIManager.instance.LoadChapters();
	}

	void StartRace()
	{
		BluetoothManager.Instance.StartRace();
	}
}
