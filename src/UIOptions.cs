/*
 * Options screen for music and effects volume, tilt sensitivity, speed unit and control type, with
 * sub-panels for controls, settings and about. The uiState property records which sub-panel is
 * open so Escape can step back, from a sub-panel to the button list and from the button list out
 * of the screen. Tilt, speed unit and control type go to PreferenceManager as they change, while
 * the two volumes are held in fields and written only by BackToOptionsScreen, followed by
 * PlayerPrefs.Save. Whether a banner ad was showing on entry is remembered so exit can restore it.
 */
using System;
using UnityEngine;

public class UIOptions : MonoBehaviour
{
    public UIOptions()
    {
    }

    public OptionScreenState uiState { get; private set; }

    private void Start()
    {
        this.Init();
        // The dialog starts hidden; ToggleMixRadio shows it in online multiplayer.
        this.nokiaMusicDialog.SetActive(false);
    }

    private void OnEnable()
    {
        // Records whether a banner was already showing before forcing one on, so OnDisable can put
        // back the earlier visibility.
        if (AdAndIAPManager.instance)
        {
            if (AdAndIAPManager.instance.isShowingBannerAd)
            {
                this.adWasVisible = true;
            }

            AdAndIAPManager.instance.ShowBannerAd();
        }
    }

    private void OnDisable()
    {
        if (AdAndIAPManager.instance)
        {
            // A banner showing on entry is shown again, otherwise it is hidden; the flag is then
            // reset for the next opening.
            if (this.adWasVisible)
            {
                AdAndIAPManager.instance.ShowBannerAd();
            }
            else
            {
                AdAndIAPManager.instance.HideBannerAd();
            }

            this.adWasVisible = false;
        }
    }

    /// <summary>
    /// Loads stored preferences into the sliders, toggles and fields, hides every sub-panel and
    /// returns to the button list.
    /// </summary>
    public void Init()
    {
        this.SetOptionsUIState(OptionScreenState.Options);
        this.audioVolumeSlider.value = PreferenceManager.AudioVolume;
        this.sfxVolumeSlider.value = PreferenceManager.SFXVolume;
        this.audioVolume = PreferenceManager.AudioVolume;
        this.sfxVolume = PreferenceManager.SFXVolume;
        this.tiltSensitivitySlider.value = PreferenceManager.TiltSensitivity;
        this.controlsPanel.SetActive(false);
        this.settingssPanel.SetActive(false);
        this.aboutPanel.SetActive(false);
        this.ButtonsPanel.SetActive(true);
        // Any stored unit other than exactly "Mph" selects the km/h toggle; only the matching
        // toggle is set, the other is left as it was.
        if (PreferenceManager.SpeedUnit.Equals("Mph"))
        {
            this.mphCheckBox.value = true;
        }
        else
        {
            this.kmpCheckBox.value = true;
        }

        if (PreferenceManager.isTouchControl)
        {
            this.touchCheckBox.value = true;
        }
        else
        {
            this.tiltCheckBox.value = true;
        }

        // Syncs the control highlights, labels and GameManager with the stored control type.
        this.UpdateControlState();
    }

    public void SetOptionsUIState(OptionScreenState uiState)
    {
        this.uiState = uiState;
    }

    /// <summary>
    /// Called from a slider's change notification through UIProgressBar.current;
    /// AudioListener.volume is the global volume, so the change is heard at once but is stored only
    /// by BackToOptionsScreen.
    /// </summary>
    public void UpdateSFXVolume()
    {
        this.sfxVolume = UIProgressBar.current.value;
        AudioListener.volume = this.sfxVolume;
    }

    public void UpdateAudioVolume()
    {
        this.audioVolume = UIProgressBar.current.value;
        if (SoundManager.instance)
        {
            // Applied to the music source at once when a SoundManager exists; stored later by
            // BackToOptionsScreen.
            SoundManager.instance.audioSource.volume = this.audioVolume;
        }
    }

    public void UpdateTiltSensitivity()
    {
        this.tiltSensitivity = UIProgressBar.current.value;
        // Enforces a floor of 0.3: a slider value of 0.1 is pushed back to 0.3 both on the slider
        // and in the stored preference.
        if (this.tiltSensitivity < 0.3f)
        {
            this.tiltSensitivity = 0.3f;
            UIProgressBar.current.value = 0.3f;
        }

        PreferenceManager.TiltSensitivity = this.tiltSensitivity;
    }

    private void CloseOptionsScreen()
    {
        // Deactivating runs OnDisable, which restores the banner; then the garage returns to its
        // previous UI state, or a race returns to the pause screen.
        this.gameObject.SetActive(false);
        if (GlobalManager.instance.m_eGameState == EGameState.Garage)
        {
            UIManager.instance.SetUIState(UIManager.instance.lastState);
        }

        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
            GameManager.instance.SetInGameState(EInGameState.GamePauseScreen);
        }
    }

    /// <summary>
    /// Commits the held volumes, saves PlayerPrefs, hides all sub-panels and returns to the button
    /// list. In a race it also tells the car controller that tilt sensitivity changed and mutes
    /// music again, undoing the unmute from ShowSettings.
    /// </summary>
    private void BackToOptionsScreen()
    {
        if (AdAndIAPManager.instance)
        {
            AdAndIAPManager.instance.ShowBannerAd();
        }

        PreferenceManager.AudioVolume = this.audioVolume;
        PreferenceManager.SFXVolume = this.sfxVolume;
        PlayerPrefs.Save();
        this.controlsPanel.SetActive(false);
        this.settingssPanel.SetActive(false);
        this.aboutPanel.SetActive(false);
        this.ButtonsPanel.SetActive(true);
        this.SetOptionsUIState(OptionScreenState.Options);
        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
            NoBtnMobileCarController.OnTiltSensitivityChanged();
            if (SoundManager.instance)
            {
                SoundManager.instance.MuteAllMusic();
            }
        }
    }

    private void ShowControls()
    {
        // The banner is hidden while a sub-panel is open; BackToOptionsScreen shows it again.
        AdAndIAPManager.instance.HideBannerAd();
        this.ButtonsPanel.SetActive(false);
        this.controlsPanel.SetActive(true);
        this.SetOptionsUIState(OptionScreenState.Controls);
    }

    private void ShowSettings()
    {
        AdAndIAPManager.instance.HideBannerAd();
        this.ButtonsPanel.SetActive(false);
        this.settingssPanel.SetActive(true);
        this.SetOptionsUIState(OptionScreenState.Settings);
        // In a race, music is unmuted while settings are open and muted again by
        // BackToOptionsScreen.
        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
            if (SoundManager.instance)
            {
                SoundManager.instance.UnMuteAllMusic();
            }
        }
    }

    private void ShowAbout()
    {
        if (AdAndIAPManager.instance)
        {
            AdAndIAPManager.instance.HideBannerAd();
        }

        this.ButtonsPanel.SetActive(false);
        this.aboutPanel.SetActive(true);
        this.SetOptionsUIState(OptionScreenState.About);
        // Scrolls the about text back to its start each time it opens.
        this.aboutScreenScrollview.ResetPosition();
    }

    /// <summary>
    /// Shared handler for both unit toggles, told apart by GameObject name. Only the toggle being
    /// switched on writes, so the off event from the other toggle changes nothing.
    /// </summary>
    public void SetSpeedUnitType()
    {
        if (UIToggle.current.gameObject.name.Equals("MPHCheckBox") && UIToggle.current.value)
        {
            PreferenceManager.SpeedUnit = "Mph";
        }

        if (UIToggle.current.gameObject.name.Equals("KMHCheckBox") && UIToggle.current.value)
        {
            PreferenceManager.SpeedUnit = "Kmh";
        }

        // SendMessage reaches only components on the hierarchy's root object, and
        // DontRequireReceiver makes a missing UpdateSpeedUnit method a no-op.
        base.gameObject.transform.root.gameObject.SendMessage("UpdateSpeedUnit", SendMessageOptions.DontRequireReceiver);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same pattern as SetSpeedUnitType; UpdateControlState runs before the save and the
    /// TogglControlUI message, so GameManager already holds the new mode when the root is notified.
    /// </summary>
    public void SetControlType()
    {
        if (UIToggle.current.gameObject.name.Equals("TiltCheckBox") && UIToggle.current.value)
        {
            PreferenceManager.isTouchControl = false;
        }

        if (UIToggle.current.gameObject.name.Equals("TouchCheckBox") && UIToggle.current.value)
        {
            PreferenceManager.isTouchControl = true;
        }

        this.UpdateControlState();
        PlayerPrefs.Save();
        base.gameObject.transform.root.gameObject.SendMessage("TogglControlUI", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Mirrors PreferenceManager.isTouchControl into the highlight backgrounds, the SELECT/SELECTED
    /// labels and, when a GameManager exists, GameManager.isTouchControl.
    /// </summary>
    private void UpdateControlState()
    {
        if (PreferenceManager.isTouchControl)
        {
            this.tiltSelectedBG.SetActive(false);
            this.touchSelectedBG.SetActive(true);
            this.tiltText.text = "SELECT";
            this.touchText.text = "SELECTED";
            if (GameManager.instance)
            {
                GameManager.instance.isTouchControl = true;
            }
        }
        else
        {
            this.tiltSelectedBG.SetActive(true);
            this.touchSelectedBG.SetActive(false);
            this.tiltText.text = "SELECTED";
            this.touchText.text = "SELECT";
            if (GameManager.instance)
            {
                GameManager.instance.isTouchControl = false;
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            this.UIBackButtonPressed();
        }
    }

    /// <summary>
    /// Escape from Controls, Settings or About returns to the button list; from Options it closes
    /// the screen; any other state does nothing.
    /// </summary>
    private void UIBackButtonPressed()
    {
        OptionScreenState optionScreenState = this.uiState;
        if (optionScreenState != OptionScreenState.Controls)
        {
            if (optionScreenState != OptionScreenState.Settings)
            {
                if (optionScreenState != OptionScreenState.About)
                {
                    if (optionScreenState == OptionScreenState.Options)
                    {
                        this.CloseOptionsScreen();
                    }
                }
                else
                {
                    this.BackToOptionsScreen();
                }
            }
            else
            {
                this.BackToOptionsScreen();
            }
        }
        else
        {
            this.BackToOptionsScreen();
        }
    }

    private void ToggleMixRadio()
    {
        // In online multiplayer only nokiaMusicDialog is shown; otherwise the radio toggles
        // through SoundManager, and with no network reachability the method returns without
        // feedback.
        if (GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }

            SoundManager.instance.ToggleMixRadio();
        }
        else
        {
            this.nokiaMusicDialog.SetActive(true);
        }
    }

    private void HideNokiaMusicAlertDialog()
    {
        this.nokiaMusicDialog.SetActive(false);
    }

    private void OpenSupportEmail()
    {
        // Opens a mailto link with a fixed subject and body through the platform's mail handler.
        Application.OpenURL("mailto:contact@studio.example?subject=High on Fuel Support&body=Hi,");
    }

    public GameObject controlsPanel;

    public GameObject nokiaMusicDialog;

    public GameObject settingssPanel;

    public GameObject aboutPanel;

    public GameObject ButtonsPanel;

    public UIScrollView aboutScreenScrollview;

    public GameObject tiltSelectedBG;

    public GameObject touchSelectedBG;

    public UILabel tiltText;

    public UILabel touchText;

    public UISlider audioVolumeSlider;

    public UISlider sfxVolumeSlider;

    public UISlider tiltSensitivitySlider;

    public UIToggle kmpCheckBox;

    public UIToggle mphCheckBox;

    public UIToggle touchCheckBox;

    public UIToggle tiltCheckBox;

    /// <summary>
    /// Held until BackToOptionsScreen writes it to PreferenceManager.
    /// </summary>
    private float audioVolume;

    private float sfxVolume;

    private float tiltSensitivity;

    /// <summary>
    /// Set in OnEnable when a banner was already visible; read and reset in OnDisable.
    /// </summary>
    private bool adWasVisible;
}
