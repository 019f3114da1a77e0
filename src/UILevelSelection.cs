using UnityEngine;

/// <summary>
/// Level list of the garage: each Level button sends LevelSelected with itself; locks come from the race progression.
/// </summary>
public class UILevelSelection : MonoBehaviour
{
	void OnEnable()
	{
		foreach (Level level in GetComponentsInChildren<Level>())
		{
			level.isLevelLocked = Game.instance.levelProgressionManager.IsRaceLocked("Race" + level.levelName);
			level.lockIcon.gameObject.SetActive(level.isLevelLocked);
		}
	}

	void LevelSelected(GameObject go)
	{
		Level level = go.GetComponent<Level>();
		level.ButtonSelected();
		UIManager.instance.SelectLevel(level.levelName, level.isLevelLocked);
	}
}
