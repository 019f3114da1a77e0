/*
 * Runs Facebook login and sharing through FacebookService and reports the outcome in a dialog.
 * Login sends its result to OnLoggedIn, which posts the screenshot when the static isPhotoShare
 * flag is set and otherwise tells the online lobby or closes the dialog. OnPhotoPosted stores the
 * post result in sharedOnFacebookSuccessfully before CheckShareStatus reads it to choose
 * LoginSuccess or LoginFailed. Those update the garage or level end dialog, hide it two seconds
 * later and drop the screenshot. The class also keeps FBRequestList, the room invites read from
 * the service's app requests.
 */
using System.Collections.Generic;
using UnityEngine;


public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Set before Login so the next login callback posts the screenshot; OnLoggedIn clears it, so
    /// later logins take the lobby path again.
    /// </summary>
    public static bool isPhotoShare;
    public static bool sharedOnFacebookSuccessfully;
    /// <summary>
    /// Image bytes posted by a photo share; LoginSuccess and LoginFailed both set this back to
    /// null.
    /// </summary>
    public static byte[] screenshot;

    /// <summary>
    /// Instance creates a new GameObject with this component when this is null; Awake then records
    /// it as the kept copy.
    /// </summary>
    public static FacebookManager SharedInstance = null;
    private List<FBRequest> m_FBRequestList = new List<FBRequest>();

    public List<FBRequest> FBRequestList
    {
        get { return m_FBRequestList; }
    }

    public static FacebookManager Instance
    {
        get
        {
            if (SharedInstance == null)
            {
                SharedInstance = new GameObject("FacebookManager").AddComponent<FacebookManager>();
            }

            return SharedInstance;
        }
    }
	
	void Awake ()
	{
        // A second copy destroys itself at once, so only the first registered instance stays alive
        // across scene loads.
        if(SharedInstance)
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
        FacebookService.Login(OnLoggedIn);
    }

    /// <summary>
    /// A photo share posts the screenshot and reports the result; a plain login tells the lobby, or
    /// closes the login dialog when refused.
    /// </summary>
    void OnLoggedIn(bool loggedIn)
    {
        if (isPhotoShare)
        {
            isPhotoShare = false;
            if (loggedIn)
                FacebookService.PostPhoto(screenshot, string.Empty, OnPhotoPosted);
            else
                CheckShareStatus();
        }
        else if (loggedIn)
            UIOnlineMultiPlayer.OnFacebookLoggedInEvent();
        else
            HideDialog();
    }

    /// <summary>
    /// A status share from the level end screen: posted after a login and reported as a photo share is.
    /// </summary>
    public void ShareStatus(string status)
    {
        FacebookService.Login(loggedIn => {
            if (loggedIn)
                FacebookService.PostStatus(status, OnPhotoPosted);
            else
                CheckShareStatus();
        });
    }

    void OnPhotoPosted(bool posted)
    {
        // Kept in a static field because CheckShareStatus reads the result from here rather than
        // from a parameter.
        sharedOnFacebookSuccessfully = posted;
        CheckShareStatus();
    }

    public void CheckShareStatus()
    {
        if (sharedOnFacebookSuccessfully)
        {
            LoginSuccess();
            // Reset after a success so a later check fails unless a new post succeeds in between.
            sharedOnFacebookSuccessfully = false;

        }
        else
        {
            LoginFailed();
        }
    }

    public void LoginFailed()
    {
        // The game state chooses the dialog: the garage uses UIManager's dialog, and every other
        // state uses the level end screen's.
        if (GlobalManager.instance.m_eGameState == EGameState.Garage)
        {
            UIManager.instance.dialogManger.descriptionLabel.text = "OOPS!";
            UIManager.instance.dialogManger.descriptionLabel.gameObject.SetActive(true);
            UIManager.instance.dialogManger.loaderSprite.SetActive(false);
            UIManager.instance.dialogManger.loadingLabel.text = "UPLOADED FAILED. SOMETHING WENT WRONG!";
        }
        else
        {
            UILevelEndScreen.instance.dialogManger.descriptionLabel.text = "OOPS!";
            UILevelEndScreen.instance.dialogManger.descriptionLabel.gameObject.SetActive(true);
            UILevelEndScreen.instance.dialogManger.loaderSprite.SetActive(false);
            UILevelEndScreen.instance.dialogManger.loadingLabel.text = "COULD NOT SHARE ON FACEBOOK!";

        }
        // Invoke calls HideDialog on this object by name after 2 seconds, leaving the message on
        // screen that long.
        Invoke("HideDialog", 2f);
        ClearScreenShot();
    }

    public void LoginSuccess()
    {
        if (GlobalManager.instance.m_eGameState == EGameState.Garage)
        {
            UIManager.instance.ResetAllOrbitCamButtons();
            UIManager.instance.dialogManger.descriptionLabel.text = "DONE";
            UIManager.instance.dialogManger.descriptionLabel.gameObject.SetActive(true);
            UIManager.instance.dialogManger.loaderSprite.SetActive(false);
            UIManager.instance.dialogManger.loadingLabel.text = "UPLOADED SUCCESSFULLY";
            AdAndIAPManager.instance.LogFlurryEvent("Shared Car Snapshot on Facebook");
        }
        else
        {
            UILevelEndScreen.instance.dialogManger.descriptionLabel.text = "DONE";
            UILevelEndScreen.instance.dialogManger.descriptionLabel.gameObject.SetActive(true);
            UILevelEndScreen.instance.dialogManger.loaderSprite.SetActive(false);
            UILevelEndScreen.instance.dialogManger.loadingLabel.text = "SHARED SUCCESSFULLY";
            AdAndIAPManager.instance.LogFlurryEvent("Shared status on Facebook");
        }
        Invoke("HideDialog", 2f);
        ClearScreenShot();
    }

    private void ClearScreenShot()
    {
        screenshot = null;
    }

	public bool IsSessionValid()
	{
		return FacebookService.loggedIn;
	}

	private void HideDialog()
	{

		if (GlobalManager.instance.m_eGameState == EGameState.Garage)
		{
			// In the garage the panel is hidden only while the dialog screen is still showing; on
			// the level end screen it is hidden without a check.
			if(UIManager.instance.uiState == UIState.DialogScreen)
				UIManager.instance.HideDialogPanel();
		}
		else
			UILevelEndScreen.instance.HideDialogPanel();
	}

    public FBRequest GetFBRequest(string inRoomName)
    {
        // Returns the first request whose room name matches; with no match, Find gives the element
        // type's default value.
        return m_FBRequestList.Find(r => r.RoomName == inRoomName);
    }

    /// <summary>
    /// Deletes the request on the service only; FBRequestList keeps it until the next GetAppRequests.
    /// </summary>
    public void DeleteAppRequest(string inRequestId)
    {
        FacebookService.DeleteAppRequest(inRequestId);
    }
    
    /// <summary>
    /// Invites friends to the current room; the request carries the room name.
    /// </summary>
    public void ShowAppRequestDialog()
    {
        // The current room name travels as the request data, which GetAppRequests later reads back
        // into RoomName.
        FacebookService.ShowAppRequestDialog("JOIN MY ROOM", PhotonManager.SharedInstance.GetCurrentRoomName(), null);
    }

    /// <summary>
    /// Refills FBRequestList from the requests the service holds (none without a session), then
    /// lets the online screen list them.
    /// </summary>
    public void GetAppRequests()
    {
        // Cleared first so the list only ever holds the latest fetch, and it stays empty when the
        // service returns null.
        m_FBRequestList.Clear();
        List<FacebookAppRequest> requests = FacebookService.GetAppRequests();
        if (requests != null)
        {
            foreach (FacebookAppRequest request in requests)
                m_FBRequestList.Add(new FBRequest { RequestId = request.id, RoomName = request.data, PlayerName = request.from });
        }
        // Called even when nothing was fetched, so the online screen can refresh with an empty
        // list.
        UIOnlineMultiPlayer.SharedInstance.OnRecievedAppRequests();
    }

}
