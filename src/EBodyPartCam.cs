/// <summary>
/// The first seven values match ECarParts' first seven in order and number.
/// </summary>
public enum EBodyPartCam
{
	Rim,
	RoofScoop,
	SideSkirt,
	Spoiler,
	FrontBumper,
	Hood,
	RearBumper,
	None
}
