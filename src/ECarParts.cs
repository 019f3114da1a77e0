/// <summary>
/// Index i of a car's saved part string is (ECarParts)i; CarManager.GetItemName gives its item prefix.
/// </summary>
public enum ECarParts
{
	Rim,
	RoofScoop,
	SideSkirts,
	Spoiler,
	FrontBumper,
	Hood,
	RearBumper,
	VinylFlames,
	VinylTribal,
	VinylStripe,
	VinylUnique,
	VinylHot,
	Suspension,
	Nitro,
	Engine,
	Turbo,
	Tire,
	BodyPaint,
	RimPaint,
	WindowTint,
	NumberPlate,
	VinylPaint,
	AppliedVinylType,
	MAX
}
