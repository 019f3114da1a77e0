/// <summary>
/// Plain holder pairing a request id with a room name and a player name.
/// </summary>
public class FBRequest
{
    public string RequestId { get; set; }
    public string RoomName { get; set; }
    public string PlayerName { get; set; }
}
