/*
 * Drives a touch pause menu drawn with GUI textures while the player's car reports a paused game.
 * Start caches the car's controllers once; each frame Update dims the background, tests every
 * touch against the continue and quit buttons, and unpauses or leaves for the main UI scene. When
 * no controller reports a pause, all three textures get the hide alpha.
 */
using UnityEngine;
using System.Collections;
using RacingGameKit;// for accessing Racing Game Kit classes and functions
using System;// for accessing helper functions such as string compare



public class HOFPauseMenu : MonoBehaviour {
	public HOFButton continueButton;
	public HOFButton quitButton;
	public HOFButton bgTex;
	
	private NoBtnMobileCarController m_noBtnCarController;
	private AxisCarController m_axisCarController;
	private MobileCarController m_mobileCarController;
	/// <summary>
	/// All three lookups use the first object tagged Car; a controller missing from it stays null
	/// and is skipped by the checks in Update.
	/// </summary>
	void Start () {
		m_axisCarController = GameObject.FindGameObjectWithTag ("Car").gameObject.GetComponent<AxisCarController> ();
		m_noBtnCarController = GameObject.FindGameObjectWithTag ("Car").gameObject.GetComponent<NoBtnMobileCarController> ();
		m_mobileCarController = GameObject.FindGameObjectWithTag ("Car").gameObject.GetComponent<MobileCarController> ();
	}
	
	void Update(){
		if((m_noBtnCarController && m_noBtnCarController.IsGamePaused()) || (m_mobileCarController && m_mobileCarController.IsGamePaused())){
			Color color = bgTex.texture.color;
			color.a =  bgTex.alphaButtonDown;
			bgTex.texture.color = color;
			
			for(int loop=0; loop<Input.touchCount; loop++){
				
				Touch touchhold = Input.GetTouch(loop);
				
				// A touch in any phase except Ended counts as a press, so a held finger keeps
				// hitting the button.
				if(touchhold.phase != TouchPhase.Ended){
					if(continueButton != null && continueButton.texture != null && continueButton.texture.HitTest(touchhold.position)){
						Color continueColor = continueButton.texture.color;
						continueColor.a =  continueButton.alphaButtonDown;
						continueButton.texture.color = continueColor;
						if(m_noBtnCarController){
							m_noBtnCarController.UnPauseGame();
						}else if(m_mobileCarController){
							m_mobileCarController.UnPauseGame();
						}
						
					}
				}
				
				if(touchhold.phase != TouchPhase.Ended){
					if(quitButton != null && quitButton.texture != null && quitButton.texture.HitTest(touchhold.position)){
						Color quitColor = quitButton.texture.color;
						quitColor.a =  quitButton.alphaButtonDown;
						quitButton.texture.color = quitColor;
						
						
						// When both controllers exist only the no-button one is unpaused, the same
						// order as the continue path.
						if(m_noBtnCarController){
							m_noBtnCarController.UnPauseGame();
						}else if(m_mobileCarController){
							m_mobileCarController.UnPauseGame();
						}
						Application.LoadLevel("PrimaryUI");
					}
					
				}
				
			}
			
			// The released alpha is written after the touch loop in the same Update, so it
			// replaces any down alpha set above.
			if(continueButton !=null && continueButton.texture != null){
				Color continueColor = continueButton.texture.color;
				continueColor.a = continueButton.alphaButtonReleased;
				continueButton.texture.color = continueColor;
			}
			
			if(quitButton !=null && quitButton.texture != null){
				Color quitColor = quitButton.texture.color;
				quitColor.a = quitButton.alphaButtonReleased;
				quitButton.texture.color = quitColor;
			}
		}else{
			// The hidden state copies the continue button's color with its hide alpha onto all
			// three textures, so they share its tint as well.
			Color color = continueButton.texture.color;
			color.a =  continueButton.alphaButtonHide;
			continueButton.texture.color = color;
			quitButton.texture.color = color;
			bgTex.texture.color = color;
		}
		
	}
	
	/// <summary>
	/// Coroutine that waits for an asynchronous scene load and logs when it is done.
	/// </summary>
	IEnumerator LoadScene(String strLevelname){
		
		AsyncOperation async = Application.LoadLevelAsync(strLevelname);
		yield return async;
		Debug.Log("Loading complete");
		
		
	}
}
