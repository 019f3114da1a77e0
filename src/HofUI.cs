/*
 * Holds the alpha settings for GUI texture buttons and a race picker that loads the city scene
 * after recording which race was touched.
 */
using UnityEngine;
using System;

/// <summary>
/// Each button keeps its texture and three alpha levels: hidden, pressed and released.
/// </summary>
[System.Serializable]
public class HOFButton{
	public GUITexture texture;
	public float alphaButtonHide;
	public float alphaButtonDown = 0.2f;
	public float alphaButtonReleased = 0.3f;
}
public class HOFUI : MonoBehaviour {

	public HOFButton circuitRace1;
	public HOFButton sprintRace1;
	
	/// <summary>
	/// Static, so the chosen race name outlives the scene change; it starts as Race1.
	/// </summary>
	public static String m_sGlobalRaceName = "Race1";
	
	void Awake(){
		
	}
	
	void Start () {
	
		circuitRace1.texture = GameObject.Find("Btn1").guiTexture;
		sprintRace1.texture = GameObject.Find("Btn2").guiTexture;
		
	}
	
	void Update () {
		
		for(int loop=0; loop<Input.touchCount; loop++){
			
			Touch touchhold = Input.GetTouch(loop);
			
			// A touch counts in any phase except Began; a hit sets the pressed alpha, stores the
			// race name and loads the scene.
			if(touchhold.phase != TouchPhase.Began){
				
			if(circuitRace1 != null && circuitRace1.texture != null && circuitRace1.texture.HitTest(touchhold.position)){
					Color circuitColor = circuitRace1.texture.color;
					circuitColor.a =  circuitRace1.alphaButtonDown;
					circuitRace1.texture.color = circuitColor;
						
					m_sGlobalRaceName = "Race1";
					Application.LoadLevel("Primary City");
				}
			}
			
			if(touchhold.phase != TouchPhase.Began){
				if(sprintRace1 != null && sprintRace1.texture != null && sprintRace1.texture.HitTest(touchhold.position)){
					Color sprintColor = sprintRace1.texture.color;
					sprintColor.a =  sprintRace1.alphaButtonDown;
					sprintRace1.texture.color = sprintColor;
					m_sGlobalRaceName = "Race2";
					Application.LoadLevel("Primary City");
				}
				}
				
		}	
		
		// After the touch loop both buttons get their released alpha each frame, replacing a
		// pressed alpha set in the same Update.
		if(circuitRace1 !=null && circuitRace1.texture != null){
			Color circuitColor = circuitRace1.texture.color;
			circuitColor.a = circuitRace1.alphaButtonReleased;
			circuitRace1.texture.color = circuitColor;
		}
		
		if(sprintRace1 !=null && sprintRace1.texture != null){
			Color sprintColor = sprintRace1.texture.color;
			sprintColor.a = sprintRace1.alphaButtonReleased;
			sprintRace1.texture.color = sprintColor;
		}
		
	}
	
}
