/// <summary>
/// EnableRaceComponents sets InGame; TwitterManager checks for Garage.
/// </summary>
public enum EGameState
{
	Garage,
	InGame
}
