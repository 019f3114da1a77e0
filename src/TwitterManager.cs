using UnityEngine;

/// <summary>
/// Persistent singleton that logs in to Twitter, tweets the screenshot and reports the result in
/// whichever dialog is on screen, the garage dialog or the level-end dialog, as FacebookManager does.
/// </summary>
public class TwitterManager : MonoBehaviour
{
	public static bool isPhotoShare;
	public static byte[] screenshot;

	public static TwitterManager SharedInstance = null;

	void Awake()
	{
		if (SharedInstance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			SharedInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void Login()
	{
		TwitterService.Login(OnLoggedIn);
	}

	void OnLoggedIn(bool loggedIn)
	{
		if (!loggedIn)
		{
			ShowShareStatus(false);
		}
		else if (isPhotoShare)
		{
			isPhotoShare = false;
			TwitterService.PostPhoto(screenshot, string.Empty, ShowShareStatus);
		}
	}

	/// <summary>
	/// A status share from the level end screen: tweeted after a login and reported as a photo share is.
	/// </summary>
	public void ShareStatus(string status)
	{
		TwitterService.Login(loggedIn => {
			if (loggedIn)
				TwitterService.PostStatus(status, ShowShareStatus);
			else
				ShowShareStatus(false);
		});
	}

	/// <summary>
	/// The dialog closes two seconds later; the screenshot is dropped at once.
	/// </summary>
	void ShowShareStatus(bool shared)
	{
		bool inGarage = GlobalManager.instance.m_eGameState == EGameState.Garage;
		DialogManager dialogManger = inGarage ? UIManager.instance.dialogManger : UILevelEndScreen.instance.dialogManger;
		if (shared && inGarage)
			UIManager.instance.ResetAllOrbitCamButtons();
		dialogManger.descriptionLabel.text = shared ? "DONE" : "OOPS!";
		dialogManger.descriptionLabel.gameObject.SetActive(true);
		dialogManger.loaderSprite.SetActive(false);
		if (inGarage)
			dialogManger.loadingLabel.text = shared ? "UPLOADED SUCCESSFULLY" : "UPLOADED FAILED. SOMETHING WENT WRONG!";
		else
			dialogManger.loadingLabel.text = shared ? "SHARED SUCCESSFULLY" : "COULD NOT SHARE ON TWITTER!";
		if (shared)
			AdAndIAPManager.instance.LogFlurryEvent(inGarage ? "Shared Car Snapshot on Twitter" : "Shared status on Twitter");
		Invoke("HideDialog", 2f);
		screenshot = null;
	}

	/// <summary>
	/// The garage dialog is hidden only while it is still the screen.
	/// </summary>
	void HideDialog()
	{
		if (GlobalManager.instance.m_eGameState == EGameState.Garage)
		{
			if (UIManager.instance.uiState == UIState.DialogScreen)
				UIManager.instance.HideDialogPanel();
		}
		else
			UILevelEndScreen.instance.HideDialogPanel();
	}
}
