/*
 * Runs the tutorial pager. A centre-on-child scroll view drives the page-indicator sprites. Escape
 * toggles a dialog offering to skip the tutorial; skipping turns the tutorial preference off and
 * loads the loading scene.
 */
using UnityEngine;

public class UITutorial : MonoBehaviour
{

    public UISprite[] pagination;

    public UICenterOnChild uiCenterOnChild;

    public GameObject skipTutDialog;

    private bool showingSkipTutDialog = false;
	// Use this for initialization
	void Start ()
	{
	    pagination[0].spriteName = "PageFill";

        // The page dots are updated each time the view finishes snapping to a child.
        uiCenterOnChild.onFinished += UpdatePages;

        HideSkipTutDialog();

	}

    public void UpdatePages()
    {
	    // Children are named by page number starting at 1, e.g. a child named "3" fills
	    // pagination[2]. All dots are reset first, so only one stays filled.
	    string centeredObjectName = uiCenterOnChild.centeredObject.name;
        int centeredObjectNumber = 0;

        int.TryParse(centeredObjectName, out centeredObjectNumber);
        

        for (int i = 0; i < pagination.Length; i++)
	    {
	        pagination[i].spriteName = "Page";
	    }

	    pagination[centeredObjectNumber-1].spriteName = "PageFill";
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(showingSkipTutDialog)
                HideSkipTutDialog();
            else
                ShowSkipTutDialog();
        }
    }

    void ShowSkipTutDialog()
    {
        skipTutDialog.SetActive(true);
        showingSkipTutDialog = true;
    }

    void HideSkipTutDialog()
    {
        skipTutDialog.SetActive(false);
        showingSkipTutDialog = false;
    }

    void SkipTutorial()
    {
        // Clears the showTutorial preference before loading LoadingScene.
        PreferenceManager.showTutorial = false;
        Application.LoadLevel("LoadingScene");
    }
}
