using UnityEngine;

/// <summary>
/// Level end screen of a race; its dialog reports the result of a share.
/// </summary>
public class UILevelEndScreen : MonoBehaviour
{
	public static UILevelEndScreen instance;

	public DialogManager dialogManger;

	void Awake()
	{
		instance = this;
	}

	public void HideDialogPanel()
	{
		dialogManger.gameObject.SetActive(false);
	}
}
