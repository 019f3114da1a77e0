// Options and store screens opened from the garage's top panel, and the custom colour palette purchase.
using UnityEngine;
using Xunit;

public class OptionsStoreTests
{
	const string Options = "OptionsScreen(Clone)";

	/// <summary>
	/// Passing the folder of an earlier run restarts on its saved preferences, and null makes a new
	/// empty folder; Game.isGod is cleared before each start.
	/// </summary>
	static string Garage(string data = null)
	{
		Game.isGod = false;
		data = Harness.Start("Garage", data);
		Harness.Click("MainMenu/Play");
		return data;
	}

	static void Slide(string path, float value)
	{
		// The frame after setting the value lets the screen react to the new slider position.
		Harness.Find(path).GetComponent<UISlider>().value = value;
		EngineHost.Frame();
	}

	static float Slider(string path) { return Harness.Find(path).GetComponent<UISlider>().value; }

	static bool Box(string name) { return Harness.Find(Options + "/" + name).GetComponent<UIToggle>().value; }

	[Fact]
	public void OptionsAreSavedAndShownAgainAfterARestart()
	{
		string data = Garage();
		Harness.Click("TopPanel/Options");
		Assert.Equal(UIState.OptionsScreen, UIManager.instance.uiState);
		Assert.True(Harness.Shown(Options + "/ButtonsPanel"));
		Assert.False(Harness.Shown(Options + "/SettingsPanel"));

		Harness.Click("ButtonsPanel/Settings");
		Slide("SettingsPanel/MusicSlider", 0.4f);
		Slide("SettingsPanel/SFXSlider", 0.6f);
		// MPH and KMH are exclusive, so ticking MPH unticks KMH.
		Harness.Click("SettingsPanel/MPHCheckBox");
		Assert.False(Box("SettingsPanel/KMHCheckBox"));
		// Escape from a sub-panel goes back to the buttons panel, and from the buttons panel it
		// closes the options and returns to chapter selection.
		Harness.Key(KeyCode.Escape);
		Assert.True(Harness.Shown(Options + "/ButtonsPanel"));

		Harness.Click("ButtonsPanel/Controls");
		Assert.Equal("SELECTED", Harness.Label("ControlsPanel/TouchText"));
		// Tilt and touch are exclusive, so their labels swap SELECTED and SELECT.
		Harness.Click("ControlsPanel/TiltCheckBox");
		Assert.Equal("SELECTED", Harness.Label("ControlsPanel/TiltText"));
		Assert.Equal("SELECT", Harness.Label("ControlsPanel/TouchText"));
		Assert.True(Harness.Shown("ControlsPanel/TiltSelectedBG"));
		Slide("ControlsPanel/TiltSlider", 0.7f);
		Harness.Click("ControlsPanel/Back");
		Harness.Key(KeyCode.Escape);
		Assert.False(Harness.Shown(Options));
		Assert.Equal(UIState.ChapterSelection, UIManager.instance.uiState);
		Assert.Empty(EngineHost.Exceptions);

		// Restarting on the same folder must bring back the volumes, the tilt value, the speed
		// unit and the control type.
		Garage(data);
		// The music volume is applied to the audio source at start, before the options screen is
		// opened.
		Assert.Equal(0.4f, SoundManager.instance.audioSource.volume, 3);
		Harness.Click("TopPanel/Options");
		Assert.Equal(0.4f, Slider("SettingsPanel/MusicSlider"), 3);
		Assert.Equal(0.6f, Slider("SettingsPanel/SFXSlider"), 3);
		Assert.Equal(0.7f, Slider("ControlsPanel/TiltSlider"), 3);
		Assert.True(Box("SettingsPanel/MPHCheckBox"));
		Assert.True(Box("ControlsPanel/TiltCheckBox"));
		Assert.False(Box("ControlsPanel/TouchCheckBox"));
		Assert.Equal("Mph", PreferenceManager.SpeedUnit);
		Assert.False(PreferenceManager.isTouchControl);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TiltSensitivityNeverGoesBelowItsFloor()
	{
		Garage();
		Harness.Click("TopPanel/Options");
		Harness.Click("ButtonsPanel/Controls");
		// 0.1 is raised to the floor of 0.3 on both the slider and the stored value, while 0.35,
		// above the floor, is kept as set.
		Slide("ControlsPanel/TiltSlider", 0.1f);
		Assert.Equal(0.3f, Slider("ControlsPanel/TiltSlider"), 3);
		Assert.Equal(0.3f, PreferenceManager.TiltSensitivity, 3);
		Slide("ControlsPanel/TiltSlider", 0.35f);
		Assert.Equal(0.35f, PreferenceManager.TiltSensitivity, 3);
	}

	[Fact]
	public void VolumesAreStoredOnlyWhenASubPanelIsLeft()
	{
		Garage();
		Harness.Click("TopPanel/Options");
		// leaving another panel keeps the saved volumes (here the defaults, 1)
		Harness.Click("ButtonsPanel/Controls");
		Harness.Key(KeyCode.Escape);
		Assert.Equal(1f, PreferenceManager.AudioVolume, 3);
		Assert.Equal(1f, PreferenceManager.SFXVolume, 3);

		Harness.Click("ButtonsPanel/Settings");
		// Moving a slider changes the live volumes at once, but the stored ones change only when
		// Back leaves the panel.
		Slide("SettingsPanel/MusicSlider", 0.2f);
		Slide("SettingsPanel/SFXSlider", 0.5f);
		Assert.Equal(0.2f, SoundManager.instance.audioSource.volume, 3);
		Assert.Equal(0.5f, AudioListener.volume, 3);
		Assert.Equal(1f, PreferenceManager.AudioVolume, 3);
		Assert.Equal(1f, PreferenceManager.SFXVolume, 3);
		Harness.Click("SettingsPanel/Back");
		Assert.Equal(0.2f, PreferenceManager.AudioVolume, 3);
		Assert.Equal(0.5f, PreferenceManager.SFXVolume, 3);
	}

	[Fact]
	public void WatchingAVideoInTheStorePaysOnBothLabels()
	{
		Garage();
		// One video pays 1000, so 500 becomes 1500 on both the store's cash label and the top
		// panel's.
		PreferenceManager.bankBalance = 500;
		Harness.Click("TopPanel/Store");
		Assert.Equal(UIState.StoreScreen, UIManager.instance.uiState);
		Assert.Equal("500", Harness.Label("StorePanel(Clone)/Cash"));
		Harness.Click("StorePanel(Clone)/WatchVideo");
		Assert.Equal(1500, PreferenceManager.bankBalance);
		Assert.Equal("1500", Harness.Label("StorePanel(Clone)/Cash"));
		Assert.Equal("1500", Harness.Label("TopPanel/Cash"));
		// The first garage's labels are kept so the test can check that they stop updating after
		// the scene reloads.
		UILabel[] old = { Harness.Find("StorePanel(Clone)/Cash").GetComponent<UILabel>(), Harness.Find("TopPanel/Cash").GetComponent<UILabel>() };
		Harness.Click("StorePanel(Clone)/Back");
		Assert.False(Harness.Shown("StorePanel(Clone)"));
		Assert.Equal(UIState.ChapterSelection, UIManager.instance.uiState);
		Assert.Empty(EngineHost.Exceptions);

		// the garage loaded again: refreshes reach the new labels only
		EngineHost.LoadScene("Garage");
		Harness.Click("MainMenu/Play");
		Harness.Click("TopPanel/Store");
		Harness.Click("StorePanel(Clone)/WatchVideo");
		// 1500 plus 1000 shows as 2500 on the new top panel, while the old labels keep 1500.
		Assert.Equal("2500", Harness.Label("TopPanel/Cash"));
		Assert.All(old, label => Assert.Equal("1500", label.text));
	}

	[Fact]
	public void TheRewardStopsOnceTheStoreIsClosed()
	{
		Garage();
		Harness.Click("TopPanel/Store");
		Harness.Key(KeyCode.Escape);
		Assert.False(Harness.Shown("StorePanel(Clone)"));
		// An ad that finishes after the store is closed pays nothing.
		VungleAndroid.playAd(false, string.Empty);
		Assert.Equal(0, PreferenceManager.bankBalance);

		// reopened, the same store pays once per ad; with no ad ready an interstitial shows instead, unpaid
		Harness.Click("TopPanel/Store");
		Harness.Click("StorePanel(Clone)/WatchVideo");
		Assert.Equal(1000, PreferenceManager.bankBalance);
		// With no video ready, the button shows an interstitial and the balance stays at 1000.
		Vungle.advertAvailable = false;
		int shown = AdmobAdManager.instance.interstitialsShown;
		Harness.Click("StorePanel(Clone)/WatchVideo");
		Assert.Equal(shown + 1, AdmobAdManager.instance.interstitialsShown);
		Assert.Equal(1000, PreferenceManager.bankBalance);
		// Reopening the store reuses it, so only one UIStore exists under the camera, even
		// counting inactive ones.
		Assert.Single(Harness.Find("UIRoot/Camera").GetComponentsInChildren<UIStore>(true));
	}

	static void BuyPalette(long balance)
	{
		Harness.Click("WrapContent/Chapter(Clone)");
		Harness.Click("LevelSelection/Level1");
		Harness.Click("CarSelection/Customize");
		PreferenceManager.bankBalance = balance;
		Harness.Click("CarCustomization/CustomColor");
		Assert.Equal("UNLOCK CUSTOM COLOR PALETTE FOR 15000 ?", Harness.Label("Dialog(Clone)/Description"));
		Harness.Click("Dialog(Clone)/Yes");
	}

	[Fact]
	public void BuyingThePaletteTakes15000AndOpensThePicker()
	{
		Garage();
		BuyPalette(20000);
		// 20000 minus 15000 leaves 5000, and the top panel shows the new balance at once.
		Assert.Equal(5000, PreferenceManager.bankBalance);
		Assert.Equal("5000", Harness.Label("TopPanel/Cash"));
		Assert.True(PreferenceManager.customcolorPalletPurchased);
		Assert.True(Harness.Shown("CarCustomization/CustomColorPicker"));
		Assert.False(Harness.Shown("Dialog(Clone)"));
		Assert.Equal(UIState.CarCustomization, UIManager.instance.uiState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AShortBalanceLeavesTheBalanceUntouched()
	{
		Garage();
		// 14999 is one short of the price, so nothing is taken and the picker stays closed.
		BuyPalette(14999);
		Assert.Equal(14999, PreferenceManager.bankBalance);
		Assert.False(PreferenceManager.customcolorPalletPurchased);
		Assert.False(Harness.Shown("CarCustomization/CustomColorPicker"));
		Assert.Equal("YOU DO NOT HAVE ENOUGH MONEY TO UNLOCK CUSTOM COLOR PALETTE!", Harness.Label("Dialog(Clone)/Description"));
		Harness.Click("Dialog(Clone)/Ok");
		Assert.False(Harness.Shown("Dialog(Clone)"));
		Assert.Equal(UIState.CarCustomization, UIManager.instance.uiState);
	}
}
