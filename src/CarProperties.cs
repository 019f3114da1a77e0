using UnityEngine;

/// <summary>
/// Splits a saved part string (values joined by '|', one per ECarParts index) into part values.
/// </summary>
public class CarProperties : MonoBehaviour {
	public const char SEPARATOR = '|';

	public string[] partValues = new string[(int)ECarParts.MAX];

	/// <summary>
	/// Loads the selected car's saved parts as the current values.
	/// </summary>
	public void GeneratePartCollection() {
		partValues = GeneratePartCollection(PreferenceManager.SelectedCar, PreferenceManager.CarProperties);
	}

	/// <summary>
	/// Always gives (int)ECarParts.MAX values; missing entries read as "0".
	/// </summary>
	public string[] GeneratePartCollection(string carName, string carProperties) {
		string[] values = new string[(int)ECarParts.MAX];
		string[] saved = string.IsNullOrEmpty(carProperties) ? new string[0] : carProperties.Split(SEPARATOR);
		for (int i = 0; i < values.Length; i++) {
			values[i] = i < saved.Length ? saved[i] : "0";
		}
		return values;
	}

	/// <summary>
	/// The current value of a part as a number; 0 for MAX or a value that is not a number.
	/// </summary>
	public int GetPartID(ECarParts part) {
		int id = 0;
		if ((int)part >= 0 && (int)part < partValues.Length)
			int.TryParse(partValues[(int)part], out id);
		return id;
	}
}
