/*
 * Holds a dialog's labels and buttons and forwards button presses by name to objectToNotify
 * through SendMessage. Callers set the target object and the method names, then show only the
 * parts they need. Pressing Escape acts as No when that button is showing, and otherwise as Ok.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {

	[HideInInspector]
	public GameObject objectToNotify;

	[HideInInspector]
	public string 	  okbuttonFunction,
					  yesbuttonFunction,
					  nobuttonFunction;

	public UILabel  headerLabel,
					descriptionLabel,
					loadingLabel;

	public GameObject okButton,
					  yesButton, 
					  noButton,
					  loaderSprite;

	void Awake () {
	
		// Every part starts hidden.
		HideAllDialogContents ();
    }

	public void HideAllDialogContents ()
	{
		headerLabel.gameObject.SetActive (false);
		descriptionLabel.gameObject.SetActive (false);
		loadingLabel.gameObject.SetActive (false);
		okButton.SetActive (false);
		yesButton.SetActive (false);
		noButton.SetActive (false);
		loaderSprite.SetActive (false);
	}

	//BUTTON ACTIONS
	void OkPressed ()
	{
        // With DontRequireReceiver, a missing method on the target is ignored instead of raising
        // an error.
        objectToNotify.SendMessage(okbuttonFunction, SendMessageOptions.DontRequireReceiver);
	}

    void YesPressed ()
	{
        objectToNotify.SendMessage(yesbuttonFunction, SendMessageOptions.DontRequireReceiver);
    }

    void NoPressed ()
	{
		objectToNotify.SendMessage(nobuttonFunction, SendMessageOptions.DontRequireReceiver);
	} 

	/*
	 * Manage input via keyboard
	 */
	
	void Update() {
        // Escape is handled only while the UI is in the dialog state.
        if (Input.GetKeyUp(KeyCode.Escape) && UIManager.instance.uiState == UIState.DialogScreen) {
            if (noButton.activeSelf) {
                NoPressed();
            } else if (okButton.activeSelf) {
                OkPressed();
            } else {
                return;
            }
		}
	}
}
