using UnityEngine;
using RacingGameKit;

/// <summary>
/// On the race object "Race&lt;level&gt;": turns its parts on when the race is activated.
/// </summary>
public class EnableRaceComponents : MonoBehaviour {

	/// <summary>
	/// Sets the in-game state first, so parts waking up see it. The finish point is optional.
	/// </summary>
	public void EnableComponents() {
		GlobalManager.instance.SetGameState(EGameState.InGame);
		if (transform.FindChild("_FinishPoint"))
			transform.FindChild("_FinishPoint").gameObject.SetActive(true);
		transform.FindChild("_StartPoint").gameObject.SetActive(true);
		transform.FindChild("_WayPoints").gameObject.SetActive(true);
		transform.FindChild("_SpawnPoints").gameObject.SetActive(true);
		transform.FindChild("_RaceManager").gameObject.SetActive(true);
		// The AI opponents race in single player only; they leave before the race manager registers them.
		if (GlobalManager.instance.m_eGameMode != EGameMode.SinglePlayer) {
			Race_Manager raceManager = transform.FindChild("_RaceManager").GetComponent<Race_Manager>();
			foreach (GameObject ai in raceManager.aiCars)
				ai.SetActive(false);
			raceManager.aiCars = new GameObject[0];
		}
		// The start-line cinematic plays during the countdown; the HUD hands over to the game camera at GO.
		InGameCameraManager.instance.SetCamera(ECinematicCam.StartLineCamere);
		InGameCameraManager.instance.startPointCinematicCam.Init();
		// A local race builds both cars here: Player1 from this player's choice, the opponent's Player2 (waiting inactive) from its info.
		if (GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer) {
			BluetoothManager bluetoothManager = BluetoothManager.Instance;
			bluetoothManager.IsRaceStartted = true;
			GameObject opponent = transform.FindChild("Player2").gameObject;
			opponent.SetActive(true);
			opponent.GetComponent<Car>().CreateCar(bluetoothManager._opponent_car, bluetoothManager._opponent_car_properties);
			GameObject.Find("Player1").GetComponent<Car>().CreateCar(PreferenceManager.SelectedCar, PreferenceManager.CarProperties);
		}
		// An online race builds this player's car and tells the master that it is ready.
		else if (GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer) {
			GameObject.Find("Player1").GetComponent<Car>().CreateCar(PreferenceManager.SelectedCar, PreferenceManager.CarProperties);
			PhotonManager.SharedInstance.CallNotifyRaceReadyToMaster(PhotonNetwork.player, true);
		}
	}
}
