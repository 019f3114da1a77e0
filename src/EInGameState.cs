/// <summary>
/// Every state before the race runs sits below RaceGoingOn; UIGameSceneHUD compares with &lt;.
/// </summary>
public enum EInGameState
{
	None,
	PrepareRace,
	ActivateRace,
	StartRace,
	StartOnlineMultiplayerRace,
	RaceGoingOn,
	GamePauseScreen,
	OptionsScreen,
	RaceFinish,
	RaceResultScreen
}
