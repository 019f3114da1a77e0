using UnityEngine;

/// <summary>
/// One chapter tile of the chapter selection list.
/// </summary>
public class Chapter : MonoBehaviour {
	public int chapterNo;
	public UILabel chapterName;
	public UILabel chapterNumber;
	public UISprite lockSprite;
	public UITexture chapterTexture;
}
