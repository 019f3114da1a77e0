/*
 * Moves the garage camera between preset viewpoints for each body part. A caller picks a view
 * through ChangeCameraView, which stores it and raises eventOnBodyPartCameraSwitch. The handler
 * subscribed in Awake moves the shared myTargetPos transform to that part's position and chooses
 * its look-at point. LateUpdate then eases this object's transform toward the target each frame,
 * but only while the UI is in car customization or car selection. Part views hide the car stats
 * window, and the None view shows it again.
 */
using UnityEngine;

public class BodyPartCameraManager : MonoBehaviour 
{
	/// <summary>
	/// The first instance to wake becomes the shared one; later copies destroy their game object in
	/// Awake.
	/// </summary>
	public static BodyPartCameraManager instance = null;
	
	public BodyPartPos rimPos;
	public BodyPartPos roofScoopPos;
	public BodyPartPos sideSkirtPos;
	public BodyPartPos spoilerPos;
	public BodyPartPos frontBumperPos;
	public BodyPartPos hoodPos;
	public BodyPartPos rearBumperPos;
	
	public Transform defaultPos;
	public Transform defaultLookAt;
	
	bool changeCam = false;
	Transform myPos, myLookAt;
	/// <summary>
	/// Reused as the moving goal: its position is overwritten on every view switch instead of being
	/// swapped for another transform.
	/// </summary>
	public Transform myTargetPos;
	
	AudioListener camAudioListener;
	public Camera cameraObject;
	public UICarCustomization uiCarCustomization;
	
	public event BodyPartCameraSwitchHandler eventOnBodyPartCameraSwitch;

	[HideInInspector]
	public EBodyPartCam currentBodyPartCam { get; private set; }
	
	/// <summary>
	/// The state is stored before the event fires because the handler reads currentBodyPartCam to
	/// choose the viewpoint.
	/// </summary>
	public void ChangeCameraView(EBodyPartCam cam)
    {
        this.currentBodyPartCam = cam;
        if (eventOnBodyPartCameraSwitch != null)
        {
            eventOnBodyPartCameraSwitch();
        }
    }
	
	AbstractGoTween _tween;
	
	void Awake() {
	    if(instance == null){
            instance = this;
        }else if(instance != this){
            Destroy(this.gameObject);
        }
		
		myPos = transform;
		myLookAt = defaultLookAt;
		
		changeCam = false;
		
		camAudioListener = cameraObject.GetComponent<AudioListener>();
		
		eventOnBodyPartCameraSwitch += new BodyPartCameraSwitchHandler(HandleEventOnBodyPartCameraSwitch);
	}
	
	void ToggleCarStatsWindow(bool state) {
		UIManager.instance.carStats.gameObject.SetActive(state);
	}

	void HandleEventOnBodyPartCameraSwitch() {
		switch(currentBodyPartCam) {
			case EBodyPartCam.Rim:
				changeCam = true;
				myTargetPos.position = rimPos.pos.position;
				myLookAt = rimPos.lookAt;
				
				ToggleCarStatsWindow(false);
				break;
			case EBodyPartCam.RoofScoop:
                changeCam = true;
                myTargetPos.position = roofScoopPos.pos.position;
                myLookAt = roofScoopPos.lookAt;

                ToggleCarStatsWindow(false);
                break;
            case EBodyPartCam.SideSkirt:
                changeCam = true;
                myTargetPos.position = sideSkirtPos.pos.position;
                myLookAt = sideSkirtPos.lookAt;

                ToggleCarStatsWindow(false);
                break;
            case EBodyPartCam.Spoiler:
                changeCam = true;
                myTargetPos.position = spoilerPos.pos.position;
                myLookAt = spoilerPos.lookAt;

                ToggleCarStatsWindow(false);
                break;
			case EBodyPartCam.FrontBumper:
                changeCam = true;
                myTargetPos.position = frontBumperPos.pos.position;
                myLookAt = frontBumperPos.lookAt;

                ToggleCarStatsWindow(false);
                break;
			case EBodyPartCam.Hood:
                changeCam = true;
                myTargetPos.position = hoodPos.pos.position;
                myLookAt = hoodPos.lookAt;

                ToggleCarStatsWindow(false);
                break;
			case EBodyPartCam.RearBumper:
                changeCam = true;
                myTargetPos.position = rearBumperPos.pos.position;
                myLookAt = rearBumperPos.lookAt;

                ToggleCarStatsWindow(false);
                break;
			// None returns to the default framing and is the only case that shows the stats window
			// again.
			case EBodyPartCam.None:
				changeCam = true;
				myTargetPos.position = defaultPos.position;
				myLookAt = defaultLookAt;

				ToggleCarStatsWindow(true);
				break;
		}
	}
	
	void LateUpdate() {
		if((UIManager.instance.uiState == UIState.CarCustomization || UIManager.instance.uiState == UIState.CarSelection) && (myPos != myTargetPos)){
			// A Lerp factor of 0.045 covers 4.5% of the remaining gap each frame, so a target 10
			// units away is 9.55 units away after one frame; the approach slows as it nears, and
			// its speed is set per frame rather than per second.
			myPos.position = Vector3.Lerp(myPos.position, myTargetPos.position, 0.045f);
			myPos.LookAt(myLookAt);
		}
	}
}
