/*
 * Drives the finish-line camera. Init finds the car and the finish camera point and places the
 * camera 10 units above that point. LateUpdate then plays a timed pan with fades when a finish
 * prefab was given. Once the pan stops, or when no prefab was given, the camera follows the car
 * from a fixed offset and slowly zooms in.
 */
using UnityEngine;

public class LookAtTargetCam : MonoBehaviour {

	private Transform target;
	private Transform myTransform;

	private Vector3 endSceneCam1;
	private Vector3 endSceneCam2;
	private Vector3 endSceneCam3;
	private Vector3 endSceneCam4;

	public Camera cam;
	public CameraFade cameraFade;

	private int randomCameraIndex;
	
	private Transform finishPoint;

	private GameObject finishPointPrefab;

	private bool stopAnimation;

	private float traverseTimer;
	private Color startCol;
	private Color endCol;
	
	public void Init (GameObject aFinishPointPrefab)
	{
		target = GameObject.FindGameObjectWithTag ("Car").transform;
		finishPointPrefab = aFinishPointPrefab;

		traverseTimer = 0f;
		startCol = new Color(0,0,0,1);
		endCol = new Color(0,0,0,0);

		stopAnimation = false;

		finishPoint = GameObject.FindGameObjectWithTag("FinishCamPos").transform;
		
		transform.position = new Vector3(finishPoint.transform.position.x, finishPoint.transform.position.y + 10f, finishPoint.transform.position.z);
		transform.rotation = finishPoint.rotation;
		
		myTransform = transform;
	}

	
	
	void LateUpdate ()
	{
		if (target) {

			// The timed pan runs only when Init received a finish prefab, and only until
			// stopAnimation is set.
			if (finishPointPrefab && !stopAnimation) {
			
				traverseTimer += Time.smoothDeltaTime;
			
				// The first second fades in over 1 second, seconds 1 to 8 pan along local x at 4
				// units per second (about 28 units), and seconds 8 to 9 fade again.
				if (traverseTimer < 1f) {
				
					cameraFade.SetScreenOverlayColor (startCol);
					cameraFade.StartFade (endCol, 1f);
				}
				
				else if (traverseTimer>1f && traverseTimer<8f) {
				
					myTransform.Translate (4f * Time.smoothDeltaTime, 0f, 0f);				
				}
				
				
				else if (traverseTimer>8f && traverseTimer <9f) {
					
					cameraFade.SetScreenOverlayColor (startCol);
					cameraFade.StartFade (endCol, 1f);
				}
				
				else {
					
					stopAnimation = true;
				}
			}
		
			else {
				// Field of view shrinks by 2 degrees per second until it is no longer above 50.
				if (cam.fieldOfView>50f) {
					cam.fieldOfView -= 2f * Time.smoothDeltaTime;
				}
			
				// The camera sits 3 units down each of the negative x and z axes and 3 units up
				// from the car, then turns to face it.
				myTransform.position = new Vector3(target.position.x-3f, target.position.y+3f, target.position.z-3f);
				myTransform.LookAt (target);
			}
		}
	}
}
