/*
 * Switches between the gameplay camera and two cinematic cameras, one at the race start and one at
 * the finish. SetCamera records the choice and raises eventOnInGameCameraSwitch. The handler
 * subscribed in Awake then turns on only the chosen camera, its cinematic script and its audio
 * listener, and points the flare batch at that camera. A static instance field gives other scripts
 * access to the manager.
 */
using UnityEngine;

public class InGameCameraManager : MonoBehaviour {

	public static InGameCameraManager instance = null;

	public event InGameCameraSwitchHandler eventOnInGameCameraSwitch;

	[HideInInspector]
	public LookAtTargetCam finishPointCinematicCam;
	[HideInInspector]
	public StartPointCinematicCam startPointCinematicCam;

	public Camera finishLineCam;
	public Camera startLineCam;
	public Camera gameCam;

	public ProFlareBatch proFlareBatch;

	private AudioListener gameCamListener;
	private AudioListener finishLineCamListener;
	private AudioListener startLineCamListener;

	[HideInInspector]
	public ECinematicCam currentCam
	{
		get;
		private set;
	}

	public void SetCamera (ECinematicCam cam)
	{
		// currentCam must be set before the event fires, because the handler reads it.
		currentCam = cam;

		// The event is raised only when it has at least one subscriber.
		if (eventOnInGameCameraSwitch != null) {
			eventOnInGameCameraSwitch ();
		}
	}

	void Awake ()
	{
		//Check if instance already exists
		if (instance == null)
        {
            //if not, set instance to this
            instance = this;
        }
        else if(instance != this){
            Destroy(gameObject);    
        }
		
		finishPointCinematicCam = finishLineCam.GetComponent<LookAtTargetCam> ();
		startPointCinematicCam = startLineCam.GetComponent<StartPointCinematicCam> ();

		gameCamListener = gameCam.GetComponent<AudioListener> ();
		finishLineCamListener = finishLineCam.GetComponent<AudioListener> ();
		startLineCamListener = startLineCam.GetComponent<AudioListener> ();

		// After this subscription, every later SetCamera call reaches the switching handler.
		eventOnInGameCameraSwitch += HandleEventOnInGameCameraSwitch;
	}

	void HandleEventOnInGameCameraSwitch ()
	{
		switch (currentCam) {

			case ECinematicCam.StartLineCamere:
				startLineCam.enabled = true;
				startPointCinematicCam.enabled = true;
				finishPointCinematicCam.enabled = false;
				finishLineCam.enabled = false;
				// Each case leaves exactly one of the three listeners enabled.
				gameCamListener.enabled = false;
				finishLineCamListener.enabled = false;
				startLineCamListener.enabled = true;
				proFlareBatch.SwitchCamera( startLineCam );
				break;

			case ECinematicCam.FinishLineCamera:
				startLineCam.enabled = false;
				finishLineCam.enabled = true;
				startPointCinematicCam.enabled = false;
				finishPointCinematicCam.enabled = true;
				gameCamListener.enabled = false;
				finishLineCamListener.enabled = true;
				startLineCamListener.enabled = false;
				proFlareBatch.SwitchCamera( finishLineCam );
				break;

			// Only the cinematic cameras are switched off here; the game camera component itself
			// is left as it is, and only its listener is enabled.
			case ECinematicCam.GameCamera:
				startLineCam.enabled = false;
				finishLineCam.enabled = false;
				startPointCinematicCam.enabled = false;
				finishPointCinematicCam.enabled = false;
				gameCamListener.enabled = true;
				finishLineCamListener.enabled = false;
				startLineCamListener.enabled = false;
				proFlareBatch.SwitchCamera( gameCam );
				break;
		}
	}
}
