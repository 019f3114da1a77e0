/// <summary>
/// SinglePlayer is first: it is the mode a fresh GlobalManager starts in.
/// </summary>
public enum EGameMode
{
	SinglePlayer,
	LocalMultiPlayer,
	OnlineMultiplayer,
	None
}
