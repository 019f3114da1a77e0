/// <summary>
/// Message text protocol: TYPE:field,field; fields are key-value joined by '-'; car state parts by '\'.
/// </summary>
public static class BluetoothConstants
{
	public const char SEPERATOR_COLON = ':';
	public const char SEPERATOR_COMMA = ',';
	/// <summary>
	/// Separates a field's key from its value.
	/// </summary>
	public const char SEPERATOR_HIPHEN = '-';
	public const char SEPERATOR_BACKSLASH = '\\';

	/// <summary>
	/// Message type codes 1 to 11, written before the colon.
	/// </summary>
	public const int RESPONSE_TYPE_START_RACE = 1;
	public const int RESPONSE_TYPE_STOP_RACE = 2;
	public const int RESPONSE_TYPE_PAUSE_RACE = 3;
	public const int RESPONSE_TYPE_RESUME_RACE = 4;
	public const int RESPONSE_TYPE_RESTART_RACE = 5;
	public const int RESPONSE_TYPE_OPPONENT_DATA = 6;
	public const int RESPONSE_TYPE_OPPONENT_INFO = 7;
	public const int RESPONSE_TYPE_REJECT_CONNECTION = 8;
	public const int RESPONSE_TYPE_HOST_READY = 9;
	public const int RESPONSE_TYPE_RACE_COMPLETE = 10;
	public const int RESPONSE_TYPE_RACE_READY = 11;

	/// <summary>
	/// Field keys, each written before a hyphen.
	/// </summary>
	public const string OPPONENT_NAME = "N";
	public const string OPPONENT_CAR = "C";
}
