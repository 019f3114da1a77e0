/// <summary>
/// An app-store product, e.g. "5000Cash" or "RemoveAds".
/// </summary>
public class StoreObject
{
	public string productName;
}
