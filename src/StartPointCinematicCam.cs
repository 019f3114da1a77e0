/*
 * Plays one of three randomly chosen intro shots around the race start point. Init finds the race
 * manager, the car and the start point, works out three camera positions relative to that point
 * and picks an animation index. Each LateUpdate calls the matching preset until the preset sets
 * stopAnimation. Every preset adds smoothDeltaTime to one timer and picks a phase from the timer's
 * range. Short phases fade and jump the camera, longer phases move or orbit it, and the whole shot
 * runs about 6.75 seconds.
 */
using UnityEngine;

using RacingGameKit;

public class StartPointCinematicCam : MonoBehaviour {
	
	private RacingGameKit.Race_Manager raceManager;
	private Transform myTransform;
	
	private float traverseTimer;
	private bool stopAnimation;
	
	private int randomAnimIndex;
	
	public CameraFade cameraFade;

	private Color startCol;
	private Color endCol;
	
	private Transform raceStartPoint;
	private Transform lookAtPos;
	
	/// <summary>
	/// camPos1 is 5 units along positive x and z from the start point, camPos2 is 5 up and 5 back
	/// on z, and camPos3 is 5 up and 7 forward on z.
	/// </summary>
	private Vector3 camPos1;
	private Vector3 camPos2;
	private Vector3 camPos3;
	
	/// <summary>
	/// translateSpeed is in units per second for Translate, and rotateSpeed is in degrees per
	/// second for RotateAround.
	/// </summary>
	private float translateSpeed;
	private float rotateSpeed;
	
	public void Init ()
	{
		raceManager = GameObject.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>();
		lookAtPos = GameObject.FindGameObjectWithTag ("Car").transform;
		raceStartPoint = raceManager.StartPoint.transform;
		
		camPos1 = new Vector3(raceStartPoint.position.x + 5, raceStartPoint.position.y, raceStartPoint.position.z + 5);
		camPos2 = new Vector3(raceStartPoint.position.x, raceStartPoint.position.y + 5, raceStartPoint.position.z - 5);
		camPos3 = new Vector3(raceStartPoint.position.x, raceStartPoint.position.y + 5, raceStartPoint.position.z + 7);
		
		translateSpeed = 2f;
		rotateSpeed = 7f;
		
		myTransform = transform;
		
		stopAnimation = false;
		// The int Random.Range excludes its upper bound, so 4 lets it pick any of the three presets.
		randomAnimIndex = Random.Range(1,4);

		startCol = new Color(0,0,0,1);
		endCol = new Color(0,0,0,0);
	}
	
	void LateUpdate ()
	{
		// Once a preset sets stopAnimation, nothing here moves the camera any further.
		if (!stopAnimation) {
		
			switch (randomAnimIndex) {
		
				case 1:
					PresetAnimationPRT();
					break;
		
				case 2:
					PresetAnimationPT();
					break;
					
				case 3:
					PresetAnimationReversePT();
					break;
			}
		}
	}
	
	/// <summary>
	/// Phases: up to 1 s at camPos1 facing the car with a 4-second fade; 1 to 2.5 s slide along
	/// local x at 2 units per second (3 units); a jump to camPos2; 2.75 to 4.25 s orbit at 7
	/// degrees per second (10.5 degrees); a jump to camPos3; 4.5 to 6.5 s move down 4 units; then a
	/// last fade and stop.
	/// </summary>
	private void PresetAnimationPRT ()
	{
		traverseTimer += Time.smoothDeltaTime;
	
		// The fade and placement calls inside a window repeat on every frame that falls in that
		// window.
		if (traverseTimer < 1f) {
		
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 4f);
			myTransform.position = camPos1;
			myTransform.LookAt (lookAtPos);
		}
		
		else if (traverseTimer > 1f && traverseTimer < 2.5f) {
		
			myTransform.Translate (-translateSpeed * Time.smoothDeltaTime, 0f, 0f);			
			myTransform.LookAt (lookAtPos);
		}
		
		else if (traverseTimer > 2.5f && traverseTimer < 2.75f) {
		
			myTransform.position = camPos2;
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else if (traverseTimer > 2.75f && traverseTimer < 4.25f) {
		
			// The axis has only a y part taken from the car's height, so the camera circles the
			// car horizontally; its direction flips if that height is negative.
			myTransform.RotateAround (lookAtPos.position, new Vector3(0f, lookAtPos.position.y, 0f), rotateSpeed * Time.smoothDeltaTime);			
			myTransform.LookAt (lookAtPos);
		}
		
		else if (traverseTimer > 4.25f && traverseTimer < 4.5f) {
		
			myTransform.position = camPos3;
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else if (traverseTimer > 4.5f && traverseTimer < 6.5f) {
		
			myTransform.Translate (0f, -translateSpeed * Time.smoothDeltaTime, 0f);			
			myTransform.LookAt (lookAtPos);
		}
		
		else if (traverseTimer > 6.5f && traverseTimer < 6.75f) {
		
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else {
			
			stopAnimation = true;
		}
	}
	
	/// <summary>
	/// Starts 10 units forward of the start point on z and moves back along its facing for 1.5 s (3
	/// units), aimed 3 units to the car's side. It then jumps to 3 units forward and rises 3 units,
	/// and finally orbits from camPos2 for 2 s (14 degrees) before a closing fade.
	/// </summary>
	private void PresetAnimationPT ()
	{
		traverseTimer += Time.smoothDeltaTime;
		
		if (traverseTimer < 1f) {
			
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 4f);			
			myTransform.position = new Vector3(raceStartPoint.position.x, raceStartPoint.position.y , raceStartPoint.position.z + 10f);
		}
		
		else if (traverseTimer > 1f && traverseTimer < 2.5f) {
			
			// LookAt runs before Translate, so the local-space move follows the camera's new
			// facing.
			myTransform.LookAt (new Vector3(lookAtPos.position.x + 3f, lookAtPos.position.y, lookAtPos.position.z));
			myTransform.Translate (0f, 0f, -translateSpeed * Time.smoothDeltaTime);
		}
		
		else if (traverseTimer > 2.5f && traverseTimer < 2.75f) {
			
			myTransform.position = new Vector3(raceStartPoint.position.x, raceStartPoint.position.y , raceStartPoint.position.z + 3f);
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else if (traverseTimer > 2.75f && traverseTimer < 4.25f) {
			
			myTransform.LookAt (new Vector3(lookAtPos.position.x + 2f, lookAtPos.position.y, lookAtPos.position.z));
			myTransform.Translate (0f, translateSpeed * Time.smoothDeltaTime, 0f);
		}
		
		else if (traverseTimer > 4.25f && traverseTimer < 4.5f) {
			
			myTransform.position = camPos2;
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else if (traverseTimer > 4.5f && traverseTimer < 6.5f) {
			
			myTransform.RotateAround (lookAtPos.position, new Vector3(0f, lookAtPos.position.y, 0f), rotateSpeed * Time.smoothDeltaTime);			
			myTransform.LookAt (lookAtPos);
		}
		
		else if (traverseTimer > 6.5f && traverseTimer < 6.75f) {
			
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else {
			
			stopAnimation = true;
		}
	}
	
	/// <summary>
	/// Follows the same timeline as PresetAnimationPT, but starts at the start point itself, moves
	/// forward instead of back, uses 1-second fades for the jumps and orbits the other way.
	/// </summary>
	private void PresetAnimationReversePT ()
	{				
		// myTransform is assigned only in Init, so until then this returns without advancing the
		// timer.
		if (myTransform == null) {
			return;
		}
		
		traverseTimer += Time.smoothDeltaTime;
		
		if (traverseTimer < 1f) {
			
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 4f);			
			myTransform.position = raceStartPoint.position;
		}
		
		else if (traverseTimer > 1f && traverseTimer < 2.5f) {
			
			myTransform.LookAt (new Vector3(lookAtPos.position.x + 3f, lookAtPos.position.y, lookAtPos.position.z));
			myTransform.Translate (0f, 0f, translateSpeed * Time.smoothDeltaTime);
		}
		
		else if (traverseTimer > 2.5f && traverseTimer < 2.75f) {
			
			myTransform.position = new Vector3(raceStartPoint.position.x, raceStartPoint.position.y , raceStartPoint.position.z + 3f);
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 1f);
		}
		
		else if (traverseTimer > 2.75f && traverseTimer < 4.25f) {
			
			myTransform.LookAt (new Vector3(lookAtPos.position.x + 2f, lookAtPos.position.y, lookAtPos.position.z));
			myTransform.Translate (0f, translateSpeed * Time.smoothDeltaTime, 0f);
		}
		
		else if (traverseTimer > 4.25f && traverseTimer < 4.5f) {
			
			myTransform.position = camPos2;
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 1f);
		}
		
		else if (traverseTimer > 4.5f && traverseTimer < 6.5f) {
			
			// The negative angle reverses the orbit direction compared with the other two presets.
			myTransform.RotateAround (lookAtPos.position, new Vector3(0f, lookAtPos.position.y, 0f), -rotateSpeed * Time.smoothDeltaTime);			
			myTransform.LookAt (lookAtPos);
		}
		
		else if (traverseTimer > 6.5f && traverseTimer < 6.75f) {
			
			cameraFade.SetScreenOverlayColor(startCol);
			cameraFade.StartFade(endCol, 2f);
		}
		
		else {
			
			stopAnimation = true;
		}
	}
}
