/// <summary>
/// A chapter's asset bundle entry from ChapterInfo.
/// </summary>
public class ChapterABData
{
	public string AssetBundleName;
}
