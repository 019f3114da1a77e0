/*
 * Drives the in-race HUD for Unity and NGUI: it finds the player's car, then updates speed,
 * standing, laps and time every 0.1 seconds through InvokeRepeating, and shows the 3-2-1-GO
 * countdown until the race manager reports the start. Each frame, Update turns swipes and held
 * touches into pause, nitro, brake and handbrake input, runs slow motion, and handles Escape.
 * Pause, resume, restart and quit branch on the game mode: a Bluetooth peer is told in local
 * multiplayer, Photon is used online, and single player acts alone. Time.timeScale is read once in
 * Awake into currentTimeScale, and every resume, restart, quit and slow-mo end restores that
 * value.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Init needs the player car tagged "Car", a "_GameCamera" object with a Race_Camera, and, online,
/// possibly a "_RaceManager" object. Most handlers check GameManager.instance.m_eInGameState before
/// they act.
/// </summary>
public class UIGameSceneHUD : Photon.MonoBehaviour {

	public GameObject raceDisconnectDialog;
	public UITable pauseMenuTable;
	
    public Camera cam;
	public UISlider nitroProgressBar;
	
	//Game Stats
	public UILabel standing;
	public UILabel totalRacers;
	public UILabel slowMotionCount;
	public UILabel speed;
	public UILabel speedUnit;
	public UILabel laps;
	public UILabel timeSpent;
	
	public GameObject pauseScreen;
	//UI Utilities
	public GameObject three, two, one, go;
	
	public UIPanel blackPatch;
	public UIPanel nosEffectPatch;

    public UILabel gameStatusLabel;

	public GameObject tiltControlPanel, touchControlPanel;
	
	public Color32 colorRed, colorYellow, colorGreen, colorBlue;
	
	public GameObject optionsScreen;
    

	public GameObject uiCamera;
	private GameObject dialogPanel;

    public DialogManager dialogManager;
	
	[HideInInspector]
	public RacingGameKit.Race_Manager raceManager;

	[HideInInspector]
	public RacingGameKit.Racer_Register racerRegister;
	
	RacingGameKit.Race_Camera raceCamera;
	
	/// <summary>
	/// driveTrain gives the speed shown and whether the car has nitro; one of the two controllers
	/// below takes nitro, brake and respawn commands.
	/// </summary>
	Drivetrain driveTrain;
	/// <summary>
	/// Set only when the car has this component and it is enabled; when it is set, it takes
	/// priority over axisCarController for nitro, duration and respawn.
	/// </summary>
	NoBtnMobileCarController noBtnCarController;
	AxisCarController axisCarController;
	
	private int totalLaps;
	private int totalPlayers;
	private int currentLap;
	
	private Unit speedUnitType;

    [HideInInspector]
	public bool useSlowMo;
	
	private bool applyBrake;
	private bool applyHandBrake;
	private bool activateSlowMo;
	
	/// <summary>
	/// Counts finished slow-mo uses. It goes up only when a slow-mo period runs out in
	/// ActivateSlowMo, not when the button is pressed.
	/// </summary>
	public int slowMoCount;
	/// <summary>
	/// Summed from Time.deltaTime while slow motion runs. That value is already scaled, so at 0.4
	/// the 3-unit limit takes about 7.5 real seconds.
	/// </summary>
	private float slowMoTimer;
	public const int MAX_SLOWMO_COUNT = 5;
	public const float MAX_SLOWMO_TIME = 3;
	
	/// <summary>
	/// currentTimeScale holds the scale read in Awake, and every path that ends a pause or slow
	/// motion restores it.
	/// </summary>
	private float originalTimeScale;
	private float currentTimeScale;

	
	/// <summary>
	/// fp is where the current touch began and lp is where it was last seen; Update compares their
	/// y values to tell swipes apart.
	/// </summary>
	private Vector2 fp;
	private Vector2 lp;
	
	[HideInInspector]
	public enum Unit { Kmh, Mph };
	private const float kmFactor = 3.6f;
	/// <summary>
	/// Multipliers on the absolute drivetrain velocity. A velocity of 20 shows as 72 in Kmh and as
	/// 45 in Mph, since 44.74 rounds to 45.
	/// </summary>
	private const float miFactor = 2.237f;
	
	
	private GameObject optionsScreeninstAsset;
	
	public GameObject ResumeButton,RestartButton,SlowMoButton;
	public GameObject loadingScreen;
	
	private GUIStyle largeFont;
	string message = "no taps";
	public AudioClip slowMoSFX,nosSFX;


	/// <summary>
	/// Registers with GameManager, fades out the black cover panel, and either runs Init now or
	/// defers it to eventOnRaceStart when the race state is still before RaceGoingOn. That way the
	/// car lookup happens only once the race exists.
	/// </summary>
	void Awake()
	{
		if(GameManager.instance)
			GameManager.instance.uiGameSceneHUD = this;
		
		StartCoroutine(BlackPatchFadeOut(blackPatch,0.01f));

		PhotonManager.isLoadingLevel  = false;
		
		// Taken before anything changes the time scale, so every later restore returns to this
		// value.
		currentTimeScale = Time.timeScale;
		
		pauseScreen.SetActive(false);
		EInGameState eGameState = EInGameState.None;
		if(GameManager.instance)
			eGameState = GameManager.instance.m_eInGameState;
		if(eGameState < EInGameState.RaceGoingOn && GameManager.instance)
			GameManager.instance.eventOnRaceStart += new InGameStateChangeHandler(Init); 
		else
			Init();
		
		nitroProgressBar.value = 100;

        gameStatusLabel.gameObject.SetActive(false);
        // The ShowGameStatus coroutine shows nothing unless the state is already RaceGoingOn when
        // it starts, so this message appears only in that case.
        if (GameManager.instance && GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
        {
            StartCoroutine(ShowGameStatus(6, "STARTING RACE - " + PreferenceManager.selectedLevel, Color.cyan));
        }
	}
	
	/// <summary>
	/// Registers this HUD with the Bluetooth and Photon managers so they can call back into it. It
	/// also hides slow motion outside single player and builds the dialog panel.
	/// </summary>
	void Start()
	{
		nosEffectPatch.gameObject.SetActive(false);
		BluetoothManager.Instance._UIGameSceneHUDInstance			=	this;
		PhotonManager.SharedInstance._UIGameSceneHUD				=	this;
		if(GlobalManager.instance.m_eGameMode != EGameMode.SinglePlayer)
			SlowMoButton.SetActive(false);
		
		largeFont					=	new GUIStyle();
		largeFont.fontSize			=	32;
		loadingScreen.SetActive(false);
		pauseMenuTable.Reposition();
        if (GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
            ShowGameStatus (true, "WAITING FOR OTHER PLAYER(S)", Color.yellow);
        LoadDialog();
        
	}

	/// <summary>
	/// Creates the dialog prefab under the UI camera on layer 5, Unity's built-in UI layer, and
	/// keeps it hidden until ShowDialogPanel.
	/// </summary>
	public void LoadDialog()
	{
		dialogPanel = NGUITools.AddChild(uiCamera.gameObject,(GameObject)Resources.Load("UIPrefabs/Dialog"));
		dialogManager = dialogPanel.GetComponent<DialogManager>();
		dialogPanel.layer = 5;
		dialogPanel.SetActive(false);
	}

	public void ShowDialogPanel()
	{
		if(dialogPanel)
			dialogPanel.SetActive(true);
        // The banner ad appears with the dialog except in online multiplayer. HideDialogPanel
        // hides the banner in every mode.
        if(GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
            AdAndIAPManager.instance.ShowBannerAd();
	}

	public void HideDialogPanel()
	{
		if(dialogPanel)
			dialogPanel.SetActive(false);
		AdAndIAPManager.instance.HideBannerAd();
	}
	
	// Use this for initialization
	void Init()
	{
		GameObject carObject = null;
		try
		{
			// Online, several cars carry the tag, so the one whose PhotonView is owned locally is
			// chosen; if more than one matches, the last one found wins.
			if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
				GameObject[] cars	=	GameObject.FindGameObjectsWithTag("Car");
				foreach(GameObject _car in cars)
				{
					if(_car.GetComponent<PhotonView>().isMine)
					{
						carObject	=	_car;		
					}
				}
				
	            
	        }
	        else
	        {
	        	carObject 		=	GameObject.FindGameObjectWithTag("Car");
	        }
        }
        catch
		{
        	Debug.LogError ("GARTAREN ERROR : Could not find Player Car. Use Car Tag for Player Car");
            GameManager.instance.DisconnectFromPhotonAndGoBackToGarage();
        }
		
		if (carObject != null) 
		{
	        racerRegister = carObject.GetComponent(typeof(RacingGameKit.Racer_Register)) as RacingGameKit.Racer_Register;

	        // Online cars may arrive without a race manager reference, so it is taken from the
	        // scene object named "_RaceManager" when that object exists.
	        if (GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer && racerRegister.RaceManager == null) 
			{
	            GameObject raceM = GameObject.Find("_RaceManager");
	            if (raceM != null)
	                racerRegister.RaceManager = raceM.GetComponent(typeof(RacingGameKit.Race_Manager)) as RacingGameKit.Race_Manager;
	        }
	        raceManager = racerRegister.RaceManager;
	        driveTrain = carObject.GetComponent(typeof(Drivetrain)) as Drivetrain;
	        raceCamera = GameObject.Find("_GameCamera").GetComponent(typeof(RacingGameKit.Race_Camera)) as RacingGameKit.Race_Camera;

	        axisCarController = carObject.GetComponent<AxisCarController>();
	        if (carObject.GetComponent<NoBtnMobileCarController>() && carObject.GetComponent<NoBtnMobileCarController>().enabled) 
			{
	            noBtnCarController = carObject.GetComponent<NoBtnMobileCarController>();
	        }
	        
	    } 
		else
		{
	        Debug.LogError("GARTAREN ERROR : Could not find Player Car. Use Car Tag for Player Car");
	        GameManager.instance.DisconnectFromPhotonAndGoBackToGarage();
	    }
	
	    if (raceManager != null && racerRegister != null) 
		{
	        // Both calls repeat every 0.1 seconds. GameCountDown cancels itself once the race
	        // starts, while UpdateUI keeps running.
	        InvokeRepeating("UpdateUI", 0.1f, 0.1f);
	        InvokeRepeating("GameCountDown", 0f, 0.1f);
	        // A time trial always shows one lap; UpdateUI rewrites the lap label only for circuit
	        // races.
	        if (raceManager.RaceType == RacingGameKit.RaceTypeEnum.TimeTrial)
	            laps.text = "1/1";
	    }

		
		UpdateSpeedUnit();
		
		// The nitro bar is hidden only when a drivetrain was found and it reports no nitro; with
		// no drivetrain the bar stays visible.
		if(driveTrain && !driveTrain.isNOSActivatedInTheCar)
			nitroProgressBar.gameObject.SetActive(false);
	
		TogglControlUI();
		
	}
	
	
	/// <summary>
	/// Shows the label for timeDelay seconds, then hides it, but only when the race is going on at
	/// the moment of the call. In any other state it just yields once.
	/// </summary>
	public IEnumerator ShowGameStatus(float timeDelay, string text, Color32 textColor)
	{
		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{
            if (gameStatusLabel)
            {
                gameStatusLabel.gameObject.SetActive(true);
                gameStatusLabel.text = text;
                gameStatusLabel.color = textColor;
            }
            yield return new WaitForSeconds(timeDelay);
            if (gameStatusLabel)
            {
                gameStatusLabel.gameObject.SetActive(false);
            }
		}
		else
		{
			yield return null;
		}
	}
    /// <summary>
    /// Shows or hides the status label straight away and leaves it that way, with no timer, unlike
    /// the coroutine overload.
    /// </summary>
    public void ShowGameStatus(bool showMsg, string text, Color32 textColor)
    {
        gameStatusLabel.text = text;
        gameStatusLabel.color = textColor;
        gameStatusLabel.gameObject.SetActive(showMsg);
    }

	/// <summary>
	/// Exactly one of the two control panels is shown, chosen by the stored touch-control
	/// preference; a missing panel is skipped.
	/// </summary>
	public void TogglControlUI()
	{
		if(PreferenceManager.isTouchControl)
		{
			if(touchControlPanel)
				touchControlPanel.SetActive(true);
			
			if(tiltControlPanel)
				tiltControlPanel.SetActive(false);
		}
		else
		{
			if(touchControlPanel)
				touchControlPanel.SetActive(false);
			
			if(tiltControlPanel)
				tiltControlPanel.SetActive(true);
		}
	}

	/// <summary>
	/// Game Countdown before start
	/// </summary>
	private void GameCountDown()
	{
		
		if (raceManager.CurrentCount < 8 && raceManager.CurrentCount >= 0)
		{
			if (raceManager.CurrentCount < 8) { three.SetActive(true);}
			if(raceManager.CurrentCount < 6) { three.SetActive(false); two.SetActive(true); }
			if(raceManager.CurrentCount < 4) { two.SetActive(false); one.SetActive(true); }
			if(raceManager.CurrentCount < 2)
			{
				one.SetActive(false); go.SetActive(true);
			}
		}
		
		// Once the race manager reports the start, "go" is hidden, this repeating call is stopped
		// and the gameplay camera is selected.
		if(raceManager.IsRaceStarted)
		{
			go.SetActive(false);
			CancelInvoke("GameCountDown");
			InGameCameraManager.instance.SetCamera(ECinematicCam.GameCamera);
		}
	}
	
	

	/// <summary>
	/// Any stored value other than "Kmh" falls back to Mph.
	/// </summary>
	public void UpdateSpeedUnit()
	{
		if(PreferenceManager.SpeedUnit.Equals("Kmh"))
			speedUnitType = Unit.Kmh;
		else
			speedUnitType = Unit.Mph;
		
		speedUnit.text = speedUnitType.ToString();

	}
	
	/// <summary>
	/// Updates the UI
	/// </summary>
	public void UpdateUI()
	{	
		totalLaps 			= 	raceManager.RaceLaps;
		totalPlayers 		= 	raceManager.RacePlayers;
		
		currentLap 			= 	racerRegister.RaceManager.RaceActiveLap;
		// Shown without fractions, so 125.37 seconds appears as "02:05".
		timeSpent.text 		= 	FormatTime(raceManager.TimeTotal,false,2);
		standing.text 		= 	racerRegister.RacerStanding.ToString();
		totalRacers.text 	= 	"/"+totalPlayers;
		
		
		float _speed		=	Mathf.Abs(driveTrain.velo);
		
		
		if(speedUnitType == Unit.Kmh) 
		{
			speed.text		=	Mathf.Round(_speed*kmFactor).ToString();
		}
		else
		{
			speed.text		= 	Mathf.Round(_speed*miFactor).ToString();
		}
		
		
		if(raceManager.RaceType == RacingGameKit.RaceTypeEnum.Circuit)
		{
			laps.text			=	currentLap + "/" + totalLaps;
		}
		
		// The first update after the player's last lap ends the race.
		if(raceManager.IsRaceFinished && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
			GameManager.instance.SetInGameState(EInGameState.RaceFinish);
	}
	
	/// <summary>
	/// These four handlers only set flags; Update copies the flags to the no-button controller each
	/// frame while the race is going on.
	/// </summary>
	void BrakePressed()
	{
		if(GameManager.instance.isTouchControl)
			applyBrake = true;
	}
	
	void BrakeReleased()
	{
		applyBrake = false;
	}
	
	void HandBrakePressed()
	{
		if(GameManager.instance.isTouchControl)
			applyHandBrake = true;
	}
	
	void HandBrakeReleased()
	{
		applyHandBrake = false;
	}
	
	/// <summary>
	/// The label shows the uses left after this one: with slowMoCount at 0 it reads "4". The count
	/// itself goes up only when the slow-mo period ends.
	/// </summary>
	void SlowMoPressed()
	{
		if(!raceManager.IsRaceStarted || raceManager.IsRaceFinished)
			return;
		
		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{
			if(slowMoCount < MAX_SLOWMO_COUNT)
			{
				useSlowMo			=	true;
				slowMotionCount.text = ((MAX_SLOWMO_COUNT) - (slowMoCount + 1)).ToString();
				SoundManager.instance.ModifyBGMusicPitch(0.4f);
				NGUITools.PlaySound(slowMoSFX, 2.0f, 0.75f);
			}
			else
			{
				slowMotionCount.text = "0";
				StartCoroutine(ShowGameStatus(2, "NO SLO-MO LEFT", Color.red));
			}
		}
	}
	
	/// <summary>
	/// Activates the slow mo.
	/// </summary>
	void ActivateSlowMo()
	{
		Time.timeScale 	= 0.4f;
		slowMoTimer 		+= Time.deltaTime;
		if(slowMoTimer > MAX_SLOWMO_TIME)
		{
			slowMoCount ++;
			useSlowMo			=	false;
			SoundManager.instance.ModifyBGMusicPitch(1f);
			DeactivateSlowMo();
		}
	}
	
	/// <summary>
	/// Deactivates the slow mo.
	/// </summary>
	void DeactivateSlowMo()
	{
		// Also reached straight from ActivateSlowMo. Clearing the timer here lets the next use
		// start from zero.
		useSlowMo		=	false;
		slowMoTimer 	= 0;
		Time.timeScale 	= currentTimeScale;
	}
	
	
	//Chnages the camera Controll method between Third and First
	void ChangePlayerCamera()
	{
		// Only sets a flag on the race camera; the camera itself performs the switch.
		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted)
		raceCamera.camWillChange = true;
	}
	
	void ApplyNOS()
	{
		// Nitro requests from swipes and the NOS button are dropped before the start, after the
		// finish, and outside RaceGoingOn.
		if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted && !raceManager.IsRaceFinished)
		UpdateNOSUI();
	}
	
	/// <summary>
    /// Updates the NOs UI
    /// </summary>
    public void UpdateNOSUI()
    {
        if (noBtnCarController)
        {
            if (noBtnCarController.nosCount < NoBtnMobileCarController.MAX_NOS_COUNT || Game.isGod)
            {
                noBtnCarController.ApplyNitro();
                // The bar value is read after ApplyNitro. With nosCount at 2 at that point, the
                // value becomes 1 - 0.6 = 0.4.
                float progressValue = 0.2f * (noBtnCarController.nosCount + 1);
                nitroProgressBar.value = 1 - progressValue;
                nosEffectPatch.gameObject.SetActive(true);
                nosEffectPatch.alpha = 1;
                StartCoroutine(BlackPatchFadeOut(nosEffectPatch, 0.003f));
                StartCoroutine("PlayNosSound");
            }
            else
            {
                StartCoroutine(ShowGameStatus(2, "NO NOS LEFT", Color.red));
            }
        }
        else if (axisCarController)
        {
            if (axisCarController.nosCounter < 5 || Game.isGod)
            {
                axisCarController.ApplyNitro();
                float progressValue = 0.2f * axisCarController.nosCounter;
                nitroProgressBar.value = 1 - progressValue;
                nosEffectPatch.gameObject.SetActive(true);
                nosEffectPatch.alpha = 1;
                StartCoroutine(BlackPatchFadeOut(nosEffectPatch, 0.003f));
                StartCoroutine("PlayNosSound");
            }
            else
            {
                StartCoroutine(ShowGameStatus(2, "NO NOS LEFT", Color.red));
            }
        }
    }

    /// <summary>
    /// Gets the NOS duration.
    /// </summary>
    /// <returns>The NOS duration.</returns>
    float GetNOSDuration()
    {
        float duration = 1;
        if (noBtnCarController)
        {
            switch (noBtnCarController.GetNosTime())
            {
                case 5: duration = 1f; break;
                case 4: duration = 2f; break;
                case 3: duration = 3f; break;
                case 2: duration = 4f; break;
                case 1: duration = 5f; break;
                case 0: duration = 5f; break;
                default: duration = 1f; break;
            }
        }
        else if (axisCarController)
        {
			switch(axisCarController.GetNosTime())
	        {
	            case 5:	duration	= 1f;break;
	            case 4:	duration	= 2f;break;
	            case 3: duration	= 3f;break;
	            case 2: duration	= 4f;break;
	            case 1: duration	= 5f;break;
				case 0: duration    = 5f;break;
	            default: duration   = 1f;break;
	        }
        }
        return duration;
    }
    /// <summary>
    /// Returns the controller's raw GetNosTime value, or 0 when there is no controller.
    /// </summary>
    float GetTimeWaitDuration()
    {
        if (noBtnCarController)
        {
            return noBtnCarController.GetNosTime();
        }
        else if (axisCarController)
        {
            return axisCarController.GetNosTime();
        }
        return 0;
    }

    /// <summary>
    /// GetNOSDuration's result is passed as the third argument of NGUITools.PlaySound; the wait
    /// afterwards ends the coroutine with no further step.
    /// </summary>
    IEnumerator PlayNosSound()
    {
        NGUITools.PlaySound(nosSFX, 0.5f, GetNOSDuration());
        yield return new WaitForSeconds(GetTimeWaitDuration());
    }
	
	
	
	
	
	
	/// <summary>
	/// Reads touch input first, then pushes brake flags to the controller, then handles the NOS
	/// button, slow motion and Escape, all in the same frame.
	/// </summary>
	void Update()
	{
		foreach (Touch touch in Input.touches)
    	{
	        if (touch.phase == TouchPhase.Began)
	        {
	            // Record initial touch position.
	            fp = touch.position;
	            lp = touch.position;
	        }
	        if (touch.phase == TouchPhase.Moved)
	        {
	            // Determine direction by comparing the current touch position with the initial one.
	            lp = touch.position;
	        }
	        if (touch.phase == TouchPhase.Ended)
	        {
				// Screen y grows upward, so fp.y - lp.y above 80 means the finger moved down more
				// than 80 pixels; that swipe pauses the race.
				if (  (fp.y - lp.y) > 80 && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted)
				{
					// Show PauseGame screen
					PauseGame();
				}
				// An upward swipe of more than 80 pixels fires nitro, but only when touch control
				// is off.
				if(!GameManager.instance.isTouchControl && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
				{
					if( (fp.y - lp.y) < -80)
					{	
						// Apply Nitro
						ApplyNOS();
					}
				}
	        }
	
			if(!GameManager.instance.isTouchControl && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
			{
				if(touch.phase == TouchPhase.Stationary)
				{
					// In non-touch mode, any stationary touch checks the position of the first
					// touch: the left half of the screen sets the handbrake and the right half the
					// brake. A touch in any other phase clears both flags.
					Touch firstTouch = Input.touches[0];
					
					if(firstTouch.position.x < Screen.width/2)
					{	
						applyHandBrake = true;
					}
					if(firstTouch.position.x > Screen.width/2)
					{	
						applyBrake = true;
					}
				}
				else
				{	
					applyBrake = false;
					applyHandBrake = false;
				}
			}
    	}
		
		
		if(noBtnCarController != null)
		{
			if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
			{
				noBtnCarController.brakeApplied		= applyBrake;
				noBtnCarController.handBrakeApplied	= applyHandBrake;
			}
		}
		
		if(Input.GetButtonDown("NOS"))
		{	
			ApplyNOS();
		}
		
		if(useSlowMo && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{	
			ActivateSlowMo();
		}
		
		// Escape toggles between pausing a started race and resuming from the pause screen; in any
		// other state it ends Update.
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			if(GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn && raceManager.IsRaceStarted)
			{
				PauseGame();
			}
			else if(GameManager.instance.m_eInGameState == EInGameState.GamePauseScreen)
			{
				ResumeGame();
			}
			else
				return;
		}
	}
	
	
	 /// <summary>
	 /// When the app is suspended, it pauses except in local multiplayer. Online, before the start,
	 /// it resumes at once and shows the connection error dialog. On return in an online race that
	 /// has started, it shows that dialog too.
	 /// </summary>
	 void OnApplicationPause( bool paused )
 	{
 		if (paused)
		{
			// Screen Lost Focus. Pause the game
			if(GlobalManager.instance && GlobalManager.instance.m_eGameMode != EGameMode.LocalMultiPlayer)
			{	
				PauseGame();
			}
			
			if(GlobalManager.instance && GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
				if(raceManager && !raceManager.IsRaceStarted)
				{
					ResumeGame();
					raceManager.InvokeShowErrorInConnectionDialog();
				}
			}
			
		}
		else
		{
			if(GlobalManager.instance && GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
			{
				if(raceManager && raceManager.IsRaceStarted)
				{
					raceManager.InvokeShowErrorInConnectionDialog();
				}
			}
		}
 	}
	
	/// <summary>
	/// Losing focus pauses just as suspending does; gaining focus does nothing.
	/// </summary>
	void OnApplicationFocus(bool focused)
	{
		if(!focused)
		{
			// Screen Lost Focus. Pause the game
			if(GlobalManager.instance && GlobalManager.instance.m_eGameMode != EGameMode.LocalMultiPlayer)
			{	
				PauseGame();
			}
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Ignored before the race starts and outside RaceGoingOn. Otherwise it logs an analytics event
	/// with the car and respawns through whichever controller exists.
	/// </summary>
	void ResetCar()
	{
		if(raceManager && !raceManager.IsRaceStarted)
			return;
		
		if(GameManager.instance && GameManager.instance.m_eInGameState == EInGameState.RaceGoingOn)
		{
			Dictionary<string, string> eventParams = new Dictionary<string, string>();
			eventParams.Add("Selected Car", PreferenceManager.SelectedCar);
			if(AdAndIAPManager.instance)
				AdAndIAPManager.instance.LogFlurryEvent("Reset Car", eventParams);
			
			if(noBtnCarController)
				noBtnCarController.RespawnCarOnTrack();
			else
				axisCarController.RespawnCarOnTrack();
		}
	}
	
	/// <summary>
	/// Builds minutes and seconds from a TimeSpan, so hours are dropped and 3700 seconds becomes
	/// "01:40". Fraction is the hundredths of the value: 125.37 gives 37. Zero or negative input
	/// returns "00:00:00".
	/// </summary>
	public string FormatTime(float TimeValue,bool ShowFraction,float FractionDecimals)
	{
		string ReturnValue		=	"00:00:00";
		if (TimeValue > 0) 
		{
			TimeSpan TimeSpan		=	TimeSpan.FromSeconds(TimeValue);
			float Minutes			=	TimeSpan.Minutes;
			float Seconds			=	TimeSpan.Seconds;
			float Fraction			=	(TimeValue*100)%100;
			
			if (ShowFraction) 
			{
				if (FractionDecimals == 2) 
				{
					ReturnValue 	= 	string.Format("{0:00}:{1:00}:{2:00}",Minutes, Seconds, Fraction);
				} 
				else 
				{
					ReturnValue 	=	string.Format("{0:00}:{1:00}:{2:0}",Minutes, Seconds, Fraction);
				}
			} 
			else 
			{
				ReturnValue 		= 	string.Format("{0:00}:{1:00}",Minutes, Seconds);
			}
		}
		return ReturnValue;
	}
	

	/// <summary>
	/// Pauses the race.
	/// </summary>
	private void PauseGame()
	{
		if(raceManager && raceManager.IsRaceFinished)
			return;
		
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			BluetoothManager.Instance.IsRaceStartted 		= false;
			BluetoothManager.Instance.HasPlayerPaused		= true;
			BluetoothManager.Instance.PauseRace();
			ResumeButton.SetActive(true);
			PauseMyGame();
		}
		else
		{	
			PauseMyGame();
		}
	}
	
	/// <summary>
	/// Does nothing on the result screen. Multiplayer hides the restart button. Online, the time
	/// scale is left alone so the networked race keeps running behind the pause screen.
	/// </summary>
	public void PauseMyGame()
	{
		if(GameManager.instance.m_eInGameState == EInGameState.RaceResultScreen)
			return;
		
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			RestartButton.SetActive(false);
		}
		else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			RestartButton.SetActive(false);
		}
		GameManager.instance.SetInGameState(EInGameState.GamePauseScreen);
		
		pauseScreen.SetActive(true);
		
		if(GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
			Time.timeScale = 0.0f;
		
		if(SoundManager.instance)
			SoundManager.instance.MuteAllMusic();
		
		pauseMenuTable.Reposition();
		
		gameStatusLabel.gameObject.SetActive(false);
	}
	
	/// <summary>
    /// OnClick event of OK button to resume game
    /// </summary>
	private void ResumeGame()
	{
		nitroProgressBar.gameObject.SetActive(!driveTrain || driveTrain.isNOSActivatedInTheCar);
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			if(BluetoothManager.Instance.HasPlayerPaused)
			{
				// Another player might have pressed the pause buttton while others were not paused.
				BluetoothManager.Instance.ResumeRace();
				// Data sending is switched back on two seconds after the peer is told to resume.
				Invoke("InvokeEnableSendData", 2);
				ResumeMyGame();
			}
			
		}
		else
		{
			ResumeMyGame();	
		}
	
	}

	public void InvokeEnableSendData()
	{
		BluetoothManager.Instance.IsRaceStartted = true;
	}
	
	/// <summary>
	/// Returns the state to RaceGoingOn, restores the time scale and sound, and hides an open
	/// options screen.
	/// </summary>
	public void ResumeMyGame()
	{
		GameManager.instance.SetInGameState(EInGameState.RaceGoingOn);

        pauseScreen.SetActive(false);
		
		
		Time.timeScale = currentTimeScale;
		
		if(SoundManager.instance)
			SoundManager.instance.UnMuteAllMusic();
		
		if(optionsScreeninstAsset)
			optionsScreeninstAsset.SetActive(false);
	}
	
	
	/// <summary>
    /// OnClick event of Restart button to restart the race
    /// </summary>
	private void RetartGame()
	{
		
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			if(BluetoothManager.Instance.IsHost)
			{
				BluetoothManager.Instance.IsRaceStartted = false;
				
				// Also send the command to restart the Game to remote player
				BluetoothManager.Instance.RestartRace();
				RestartMyGame();
			}
		}
		else if(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer)
		{
			RestartMyGame();
		}
		else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			if(PhotonManager.SharedInstance.IsMasterClient())
				PhotonManager.SharedInstance.RestartGame();
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Reloads the current scene, then starts loading the HUD scene additively in the background,
	/// and restores the time scale so the new scene does not start frozen.
	/// </summary>
	public void RestartMyGame()
	{
		loadingScreen.SetActive(true);
		
		if(SoundManager.instance)
			SoundManager.instance.UnMuteAllMusic();
		
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Selected Car", PreferenceManager.SelectedCar);
		eventParams.Add("Selected Level", PreferenceManager.selectedLevel.ToString());
		eventParams.Add("Selected Chapter", PreferenceManager.selectedChapter.ToString());
		
		AdAndIAPManager.instance.LogFlurryEvent("Restart Level",eventParams);
		
		Application.LoadLevel(Application.loadedLevelName);
		Application.LoadLevelAdditiveAsync("GameSceneHUD");
		Time.timeScale = currentTimeScale;
	}
	
	/// <summary>
    /// OnClick event of Options button to load OptionsScreen UI
    /// </summary>
	private void LoadOptionScreen()
	{
		GameManager.instance.SetInGameState(EInGameState.OptionsScreen);
		
		optionsScreen 			= (GameObject)Resources.Load("UIPrefabs/OptionsScreen");
		// The options screen is created anew on each open; the previous instance is destroyed.
		if(optionsScreeninstAsset)
			Destroy(optionsScreeninstAsset);
		optionsScreeninstAsset	= NGUITools.AddChild(cam.gameObject,optionsScreen);
		
		UIAnchor[] anchors 	=	optionsScreeninstAsset.GetComponentsInChildren<UIAnchor>();
		for (int i = 0; i<anchors.Length;i++) 
		{
			anchors[i].uiCamera 		= 	cam.camera ;
			anchors[i].runOnlyOnce 		= 	true;
		}
		UIStretch[] stretches = optionsScreeninstAsset.GetComponentsInChildren<UIStretch>();
		for (int i = 0 ; i <stretches.Length;i++) 
		{
			stretches[i].uiCamera = cam.camera;
			stretches[i].runOnlyOnce = true;
		}
	}
	
	/// <summary>
    /// OnClick event of Quit button to quit current game and retrun to main menu
    /// </summary>
	public void QuitGame()
	{
		if(GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer)
		{
			BluetoothManager.Instance.StopRace();
			BluetoothManager.Instance.m_IsConnectionLost	=	true;
			QuitMyGame();
		}
		else if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer)
		{
			Time.timeScale = currentTimeScale;
			PhotonManager.SharedInstance.m_DisConnectedFromPhoton	=	true;
			PhotonManager.SharedInstance.DisconnectFromPhoton();
		}
		else
		{
			QuitMyGame();
		}
	}
	
	/// <summary>
	/// Shows the loading screen, restores time and sound, clears UIManager.instance, logs an
	/// analytics event, and loads "LoadingScene".
	/// </summary>
	public void QuitMyGame()
	{
		loadingScreen.SetActive(true);
		// Quit the game
		Time.timeScale = currentTimeScale;
		
		UIManager.instance = null;
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		eventParams.Add("Selected Car", PreferenceManager.SelectedCar);
		eventParams.Add("Selected Level", PreferenceManager.selectedLevel.ToString());
		eventParams.Add("Selected Chapter", PreferenceManager.selectedChapter.ToString());
		
		AdAndIAPManager.instance.LogFlurryEvent("Quit Game",eventParams);
		
		if(SoundManager.instance)
			SoundManager.instance.UnMuteAllMusic();
		
		GlobalManager.instance.SetGameState(EGameState.InGame);
		Application.LoadLevel("LoadingScene");
	}
	
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}
	
	//Black Out Effect
	public IEnumerator BlackPatchFadeIn(UIPanel panel, float speed)
	{
		panel.alpha		=	0;
		panel.gameObject.SetActive(true);
		while(panel.alpha <= 1)
		{
			panel.alpha	+=	speed;
			yield return null;
			if(panel.alpha == 1)
			{
				yield break;
			}
		}
	}
	
	//Remove Black Effect
	public IEnumerator BlackPatchFadeOut(UIPanel panel, float speed)
	{
		panel.alpha		= 1;
		while(panel.alpha >= 0)
		{
			panel.alpha	-=	speed;
			yield return null;
			if(panel.alpha == 0)
			{
				panel.gameObject.SetActive(false);
				yield break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Hides the disconnect dialog and leaves Photon.
	/// </summary>
	public void RaceDisconnected()
	{
		raceDisconnectDialog.SetActive(false);
		PhotonManager.SharedInstance.DisconnectFromPhoton();
	}
	
}
