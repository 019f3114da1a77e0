/// <summary>
/// Four projection choices; none is 0 and so the default.
/// </summary>
public enum SetProjectionType
{
	none,
	side,
	top,
	spherical
}
