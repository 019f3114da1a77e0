using UnityEngine;

/// <summary>
/// Knows the game's cars and the item name prefix of every car part (index = (int)ECarParts).
/// </summary>
public class CarManager : MonoBehaviour {
	public static CarManager instance;
	public static string[] cars = { "Audi", "Aventador", "Camaro", "Corvette", "M3Coupe", "Marussia", "Merc", "Mustang_Boss", "McLaren", "Porsche" };

	static readonly string[] itemNames = { "Rim_", "Roof_Scoop_", "Side_Skirts_", "Spoiler_", "Bumper_Front_", "Hood_", "Bumper_Rear_",
		"VinylF_", "VinylT_", "VinylS_", "VinylU_", "VinylH_", "Suspension_", "Nitro_", "Engine_", "Turbo_", "Tire_",
		"BodyPaint_", "RimPaint_", "WindowTint_", "NumberPlate_", "VinylPaint_", "VinylType_" };

	public CarProperties carProperties;

	void Awake() {
		instance = this;
		carProperties = GetComponent<CarProperties>();
	}

	/// <summary>
	/// ECarParts.MAX (no part, e.g. vinyl type 0) gives an empty name.
	/// </summary>
	public string GetItemName(int index) {
		if (index < 0 || index >= itemNames.Length)
			return string.Empty;
		return itemNames[index];
	}
}
