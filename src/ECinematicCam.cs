/// <summary>
/// EnableRaceComponents picks StartLineCamere when it activates a race.
/// </summary>
public enum ECinematicCam
{
	StartLineCamere,
	FinishLineCamera,
	GameCamera
}
