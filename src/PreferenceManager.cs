using UnityEngine;

/// <summary>
/// Player settings and progress kept in PlayerPrefs; each getter falls back to a default a fresh
/// install can play with. Writes take effect at once; PlayerPrefs.Save persists them.
/// </summary>
public static class PreferenceManager {

	/// <summary>
	/// One value per ECarParts index joined by '|': part IDs, then hex colours for body, rim,
	/// window tint and vinyl, and the vinyl type (0 = none).
	/// </summary>
	const string DEFAULT_CAR_PROPERTIES = "1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|FF0000|C0C0C0|202020|1|FFFFFF|0";

	public static float defaultTimeScale {
		get { return 1f; }
	}

	public static long bankBalance {
		get { return long.Parse(PlayerPrefs.GetString("bankBalance", "0")); }
		set { PlayerPrefs.SetString("bankBalance", value.ToString()); }
	}

	public static int respect {
		get { return PlayerPrefs.GetInt("respect", 1); }
		set { PlayerPrefs.SetInt("respect", value); }
	}

	public static int selectedChapter {
		get { return PlayerPrefs.GetInt("selectedChapter", 1); }
		set { PlayerPrefs.SetInt("selectedChapter", value); }
	}

	public static int selectedLevel {
		get { return PlayerPrefs.GetInt("selectedLevel", 1); }
		set { PlayerPrefs.SetInt("selectedLevel", value); }
	}

	public static int chapterCount {
		get { return PlayerPrefs.GetInt("chapterCount", 1); }
		set { PlayerPrefs.SetInt("chapterCount", value); }
	}

	public static string SelectedCar {
		get { return PlayerPrefs.GetString("SelectedCar", CarManager.cars[0]); }
		set { PlayerPrefs.SetString("SelectedCar", value); }
	}

	public static string CarProperties {
		get { return PlayerPrefs.GetString("CarProperties", DEFAULT_CAR_PROPERTIES); }
		set { PlayerPrefs.SetString("CarProperties", value); }
	}

	public static string playerName {
		get { return PlayerPrefs.GetString("playerName", "GUEST"); }
		set { PlayerPrefs.SetString("playerName", value); }
	}

	public static bool isTouchControl {
		get { return PlayerPrefs.GetInt("isTouchControl", 1) == 1; }
		set { PlayerPrefs.SetInt("isTouchControl", value ? 1 : 0); }
	}

	public static bool showTutorial {
		get { return PlayerPrefs.GetInt("showTutorial", 1) == 1; }
		set { PlayerPrefs.SetInt("showTutorial", value ? 1 : 0); }
	}

	public static float AudioVolume {
		get { return PlayerPrefs.GetFloat("AudioVolume", 1f); }
		set { PlayerPrefs.SetFloat("AudioVolume", value); }
	}

	public static float SFXVolume {
		get { return PlayerPrefs.GetFloat("SFXVolume", 1f); }
		set { PlayerPrefs.SetFloat("SFXVolume", value); }
	}

	public static float TiltSensitivity {
		get { return PlayerPrefs.GetFloat("TiltSensitivity", 0.5f); }
		set { PlayerPrefs.SetFloat("TiltSensitivity", value); }
	}

	/// <summary>
	/// "Kmh" or "Mph".
	/// </summary>
	public static string SpeedUnit {
		get { return PlayerPrefs.GetString("SpeedUnit", "Kmh"); }
		set { PlayerPrefs.SetString("SpeedUnit", value); }
	}

	public static int lockScreenWallpaperID {
		get { return PlayerPrefs.GetInt("lockScreenWallpaperID", 1); }
		set { PlayerPrefs.SetInt("lockScreenWallpaperID", value); }
	}

	public static bool customcolorPalletPurchased {
		get { return PlayerPrefs.GetInt("customcolorPalletPurchased", 0) == 1; }
		set { PlayerPrefs.SetInt("customcolorPalletPurchased", value ? 1 : 0); }
	}
}
