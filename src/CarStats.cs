using UnityEngine;

/// <summary>
/// Garage window with the selected car's name, status and performance, read from the player data.
/// </summary>
public class CarStats : MonoBehaviour
{
	public UILabel carName;
	public UILabel carStatus;
	public UILabel maxPower;
	public UILabel maxTorque;
	public UILabel nitroTime;

	/// <summary>
	/// Status is the unlock level for a locked car, OWNED for a purchased one, otherwise its price.
	/// Performance comes from the engine and nitro parts in the saved part string.
	/// </summary>
	public void UpdateCarStats()
	{
		string car = PreferenceManager.SelectedCar;
		PlayerCarCollectionInfo collection = Game.instance.playerCarCollectionInfo;
		CarConfigurationManager configuration = CarManager.instance.GetComponent<CarConfigurationManager>();
		CarProperties properties = CarManager.instance.carProperties;
		int engineID = properties.GetPartID(ECarParts.Engine);

		carName.text = collection.GetCarDisplayName(car);
		if (collection.GetCarLockState(car))
			carStatus.text = "UNLOCKS AT LEVEL " + collection.GetCarUnlockedAtLevel(car);
		else if (collection.GetCarPurchaseState(car))
			carStatus.text = "OWNED";
		else
			carStatus.text = collection.GetCarPrice(car).ToString();
		maxPower.text = configuration.GetCarPerformancePartMaxPower(engineID).ToString();
		maxTorque.text = configuration.GetCarPerformancePartMaxTorque(engineID).ToString();
		nitroTime.text = configuration.GetCarPerformancePartNitroTime(properties.GetPartID(ECarParts.Nitro)).ToString();
	}
}
