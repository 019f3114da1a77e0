using UnityEngine;

/// <summary>
/// On the garage camera. ToggleFreeCam enters the orbit view, where a swipe orbits the car through
/// OnSwipeCamRotate, and leaves it again, putting the camera back where it was.
/// </summary>
public class FreeCamManager : MonoBehaviour
{
	OnSwipeCamRotate swipeCamRotate;
	UIState returnState;
	Vector3 camPosition;
	Quaternion camRotation;

	void Awake()
	{
		swipeCamRotate = GetComponent<OnSwipeCamRotate>();
		swipeCamRotate.enabled = false;
	}

	/// <summary>
	/// The orbit view returns to the screen it was entered from: car selection or customisation.
	/// </summary>
	public void ToggleFreeCam()
	{
		UIManager uiManager = UIManager.instance;
		if (uiManager.uiState != UIState.CarOrbitMode)
		{
			returnState = uiManager.uiState;
			camPosition = transform.position;
			camRotation = transform.rotation;
			if (returnState == UIState.CarCustomization)
				uiManager.EnterCarCustomizationOrbitCam();
			else
				uiManager.EnterOrbitCam();
			swipeCamRotate.enabled = true;
			uiManager.SetUIState(UIState.CarOrbitMode);
		}
		else
		{
			swipeCamRotate.enabled = false;
			transform.position = camPosition;
			transform.rotation = camRotation;
			if (returnState == UIState.CarCustomization)
				uiManager.ExitCarCustomizationOrbitCam();
			else
				uiManager.ExitOrbitCam();
			uiManager.SetUIState(returnState);
		}
	}
}
