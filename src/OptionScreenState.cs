/// <summary>
/// Four option screen states, numbered 0 to 3 in this order.
/// </summary>
public enum OptionScreenState
{
	Options,
	Controls,
	Settings,
	About
}
