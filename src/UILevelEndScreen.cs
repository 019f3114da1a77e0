using UnityEngine;

/// <summary>
/// Level end screen of a race, beside the HUD: shows the result, pays a single-player race's
/// rewards, offers shares of the result and leaves the race; its dialog reports a share.
/// </summary>
public class UILevelEndScreen : MonoBehaviour
{
	public static UILevelEndScreen instance;

	public DialogManager dialogManger;
	public GameObject levelEndScreen, rewards;
	public UILabel standingLabel, timeLabel, cashLabel, respectLabel;

	UIGameSceneHUD hud;
	string result;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		hud = GetComponent<UIGameSceneHUD>();
		dialogManger = hud.dialogManager;
	}

	/// <summary>
	/// Shows the player's standing and time; in single player also what the race earned.
	/// </summary>
	public void ShowLevelEndScreen()
	{
		float time = hud.raceManager.TimeTotal;
		standingLabel.text = hud.racerRegister.RacerStanding + "/" + hud.raceManager.RacePlayers;
		timeLabel.text = hud.FormatTime(time, true, 2);
		result = "FINISHED RACE " + PreferenceManager.selectedLevel + " IN " + timeLabel.text + ", STANDING " + standingLabel.text;
		rewards.SetActive(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer);
		if (rewards.activeSelf)
			GiveRewards("Race" + PreferenceManager.selectedLevel, time);
		levelEndScreen.SetActive(true);
	}

	/// <summary>
	/// Adds the race's cash and respect, keeps a better time, unlocks the next race, the car and the
	/// parts the race names, and saves each of them.
	/// </summary>
	void GiveRewards(string race, float time)
	{
		LevelProgressionManager progression = Game.instance.levelProgressionManager;
		int cash = progression.GetCashEarned(race), respect = progression.GetRespectEarned(race);
		cashLabel.text = cash.ToString();
		respectLabel.text = respect.ToString();
		PreferenceManager.bankBalance += cash;
		PreferenceManager.respect += respect;
		PlayerPrefs.Save();

		float best = progression.GetBestTime(race);
		if (best <= 0f || time < best)
			progression.SetBestTime(race, time);
		string nextRace = "Race" + (PreferenceManager.selectedLevel + 1);
		if (progression.JProgressionInfo[nextRace] != null)
			progression.SetRaceLockState(nextRace, false);
		progression.SaveLevelProgression();

		Game.instance.playerCarCollectionInfo.SetCarLockedState(progression.GetUnlockedCar(race), false);
		Game.instance.playerCarCollectionInfo.SaveCarCollectionInfo();

		CarConfigurationManager configuration = CarManager.instance.GetComponent<CarConfigurationManager>();
		for (int i = 0; i < progression.GetUnlockableCount(race); i++) {
			string part = progression.GetUnlockableAtIndex(race, i);
			if (configuration.JBodyPartProperty[part] != null)
				configuration.ChangeBodyPartLockState(part, false);
			else
				configuration.SetCarPerformancePartLockState(part, false);
		}
		configuration.SaveBodyPartsUpdates();
		configuration.SavePerformanceUpdates();
	}

	void ShareOnFacebook()
	{
		ShowSharingDialog();
		FacebookManager.SharedInstance.ShareStatus(result);
	}

	void ShareOnTwitter()
	{
		ShowSharingDialog();
		TwitterManager.SharedInstance.ShareStatus(result);
	}

	void ShowSharingDialog()
	{
		hud.ShowDialogPanel();
		dialogManger.HideAllDialogContents();
		dialogManger.headerLabel.text = "PLEASE WAIT";
		dialogManger.loadingLabel.text = "SHARING THE RESULT";
		dialogManger.headerLabel.gameObject.SetActive(true);
		dialogManger.loadingLabel.gameObject.SetActive(true);
		dialogManger.loaderSprite.SetActive(true);
	}

	/// <summary>
	/// Leaves the race as the pause screen's quit does.
	/// </summary>
	void ContinueGame()
	{
		hud.QuitGame();
	}

	public void HideDialogPanel()
	{
		dialogManger.gameObject.SetActive(false);
	}
}
