// Garage menus: UIManager's screens forward and back, the mode choice, the quit dialog, the name prompt and their rules.
using System.IO;
using UnityEngine;
using Xunit;

public class GarageTests
{
	/// <summary>
	/// Hierarchy paths of the garage menu controls that the tests click through.
	/// </summary>
	const string Play = "UIRoot/MainMenu/Play", Chapter1 = "UIRoot/ChapterSelection/ScrollView/WrapContent/Chapter(Clone)";
	const string Level1 = "UIRoot/LevelSelection/Level1", Level2 = "UIRoot/LevelSelection/Level2";
	const string Cars = "UIRoot/CarSelectionRoot/CarSelection", Dialog = "UIRoot/Camera/Dialog(Clone)";

	static UIManager UI { get { return UIManager.instance; } }

	/// <summary>
	/// Clicks each path in turn, one menu step per path.
	/// </summary>
	static void Walk(params string[] clicks)
	{
		foreach (string path in clicks) Harness.Click(path);
	}

	/// <summary>
	/// Checks both UIManager's state and that the panel is shown, and names the panel if it is
	/// hidden.
	/// </summary>
	static void AssertAt(UIState state, string panel)
	{
		Assert.Equal(state, UI.uiState);
		Assert.True(Harness.Shown(panel), panel + " hidden");
	}

	[Fact]
	public void ForwardFlowReachesCustomisation()
	{
		Harness.Start("Garage");
		// Reset so that the selected level checked below must come from the click.
		PreferenceManager.selectedLevel = 0;
		Assert.False(Harness.Shown("TopPanel"));
		// On load the garage plays its own music and requests one interstitial, while the top
		// panel stays hidden on the main menu.
		Assert.True(SoundManager.instance.audioSource.isPlaying);
		Assert.Equal(SoundManager.instance.garageMusic, SoundManager.instance.audioSource.clip);
		Assert.Equal(1, AdmobAdManager.instance.interstitialsRequested);
		Harness.Click(Play);
		AssertAt(UIState.ChapterSelection, "TopPanel/Store");
		Assert.False(Harness.Shown("UIRoot/MainMenu"));
		// Chapter selection shows a banner, and car selection hides it again.
		Assert.True(AdAndIAPManager.instance.isShowingBannerAd && AdmobAdManager.instance.isBannerShown);
		Harness.Click(Chapter1);
		AssertAt(UIState.LevelSelection, Level1);
		Harness.Click(Level1);
		AssertAt(UIState.CarSelection, "UIRoot/CarStats");
		Assert.False(Harness.Shown("UIRoot/LevelSelection"));
		Level level = Harness.Find(Level1).GetComponent<Level>();
		// The chosen level takes its selected colour and becomes level 1.
		Assert.True(level.GetComponent<UISprite>().color == level.selected);
		Assert.Equal(1, PreferenceManager.selectedLevel);
		Assert.Equal("RACE", Harness.Label(Cars + "/Race"));
		Assert.Equal("AUDI", Harness.Label("UIRoot/CarStats/Name"));
		Assert.Equal("OWNED", Harness.Label("UIRoot/CarStats/Status"));
		Assert.False(AdAndIAPManager.instance.isShowingBannerAd);
		// After 1.5 s the camera is within 0.01 of (0, 1.2, -5).
		EngineHost.Run(1.5f);
		Assert.True(Vector3.Distance(new Vector3(0, 1.2f, -5), Harness.Find("GarageCamera").transform.position) < 0.01f);
		Harness.Click(Cars + "/Customize");
		AssertAt(UIState.CarCustomization, "UIRoot/CarCustomization");
		Assert.False(Harness.Shown(Cars));
		Assert.Equal("0", Harness.Label("TopPanel/Cash"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BackFlowLeavesOrbitViewThenStepsToMainMenu()
	{
		Harness.Start("Garage");
		Walk(Play, Chapter1, Level1);
		EngineHost.Run(1.5f);
		Transform cam = Harness.Find("GarageCamera").transform;
		Vector3 before = cam.position;
		// Orbit mode hides car selection and the capture button.
		Harness.Click(Cars + "/FreeCam");
		AssertAt(UIState.CarOrbitMode, "UIRoot/CarOrbit/FreeCam");
		Assert.False(Harness.Shown(Cars) || Harness.Shown("UIRoot/CarOrbit/Capture"));
		// A 40-pixel horizontal drag moves the camera by more than half a unit.
		EngineHost.Touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(40, 0) });
		EngineHost.Frame();
		Assert.True(Vector3.Distance(before, cam.position) > 0.5f);
		// Escape leaves orbit mode and puts the camera back where it stood. Each further press
		// steps back one screen until the main menu, where the top panel hides.
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.CarSelection, Cars);
		Assert.True(Vector3.Distance(before, cam.position) < 0.01f);
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.LevelSelection, "UIRoot/LevelSelection");
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.ChapterSelection, "UIRoot/ChapterSelection");
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.MainMenu, "UIRoot/MainMenu");
		Assert.False(Harness.Shown("TopPanel") || Harness.Shown("UIRoot/ChapterSelection"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// Local labels the race button NEXT and Online labels it GO TO LOBBY. Going back and pressing
	/// Play returns the mode to single player.
	/// </summary>
	[Theory]
	[InlineData("Local", EGameMode.LocalMultiPlayer, "NEXT")]
	[InlineData("Online", EGameMode.OnlineMultiplayer, "GO TO LOBBY")]
	public void ModeChoiceOpensCarSelectionForThatMode(string button, EGameMode mode, string raceLabel)
	{
		Harness.Start("Garage");
		Harness.Click("UIRoot/MainMenu/MultiPlayer");
		AssertAt(UIState.MultiPlayerModeSelection, "TopPanel/Store");
		Harness.Click("UIRoot/MultiPlayer/" + button);
		Assert.Equal(mode, GlobalManager.instance.m_eGameMode);
		AssertAt(UIState.CarSelection, Cars);
		Assert.False(Harness.Shown("UIRoot/MultiPlayer"));
		Assert.Equal(raceLabel, Harness.Label(Cars + "/Race"));
		Harness.Click("TopPanel/Back");
		AssertAt(UIState.MainMenu, "UIRoot/MainMenu");
		Assert.False(Harness.Shown(Cars));
		Harness.Click(Play);
		Assert.Equal(EGameMode.SinglePlayer, GlobalManager.instance.m_eGameMode);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EscapeOnMainMenuAsksToQuit()
	{
		Harness.Start("Garage");
		// Escape on the main menu opens a quit dialog with Yes and No but no Ok. No closes it and
		// keeps the main menu; Yes requests quit.
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.DialogScreen, Dialog + "/Yes");
		Assert.Equal("QUIT CONFIRMATION", Harness.Label(Dialog + "/Header"));
		Assert.False(Harness.Shown(Dialog + "/Ok"));
		Harness.Click(Dialog + "/No");
		Assert.False(Harness.Shown(Dialog));
		Assert.Equal(UIState.MainMenu, UI.uiState);
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.DialogScreen, Dialog);
		Assert.False(EngineHost.QuitRequested);
		Harness.Click(Dialog + "/Yes");
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// An empty name is saved as GUEST, the prompt's default value.
	/// </summary>
	[Theory]
	[InlineData("", "GUEST")]
	[InlineData("Racer", "Racer")]
	public void NamePromptShowsUntilANameIsConfirmed(string typed, string saved)
	{
		const string Prompt = "UIRoot/Camera/PlayerNameInputField(Clone)";
		string data = Harness.Start("Garage");
		Assert.Equal("GUEST", Harness.Find(Prompt + "/Input").GetComponent<UIInput>().value);
		Harness.Find(Prompt + "/Input").GetComponent<UIInput>().value = typed;
		Harness.Click(Prompt + "/Ok");
		Assert.False(Harness.Shown(Prompt));
		Assert.Equal(saved, PreferenceManager.playerName);
		// Saved so that the second start, reusing the same data folder, reads the name back and
		// creates no prompt.
		PlayerPrefs.Save();
		Harness.Start("Garage", data);
		Assert.Null(EngineHost.Find(Prompt));
		Assert.Equal(saved, PreferenceManager.playerName);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(false, UIState.LevelSelection, 0)]
	[InlineData(true, UIState.CarSelection, 2)]
	public void LockedLevelIsRefusedUnlessGod(bool god, UIState state, int selected)
	{
		Harness.Start("Garage");
		PreferenceManager.selectedLevel = 0;
		Walk(Play, Chapter1);
		// Next is turned on first, so the test can see whether the refused click turns it off.
		GameObject next = Harness.Find("UIRoot/LevelSelection/Next");
		next.SetActive(true);
		Game.isGod = god;
		// Game.isGod is static, so finally puts it back even if the click throws.
		try { Harness.Click(Level2); }
		finally { Game.isGod = false; }
		// Without god mode, level 2 shows its lock, the state stays at level selection,
		// selectedLevel stays 0 and Next ends inactive. With it, car selection opens with level 2.
		// In both cases the sprite keeps its normal colour.
		Assert.True(Harness.Shown(Level2 + "/Lock") || god);
		Assert.Equal(state, UI.uiState);
		Assert.Equal(selected, PreferenceManager.selectedLevel);
		Assert.Equal(god, next.activeSelf);
		Level level = Harness.Find(Level2).GetComponent<Level>();
		Assert.True(level.GetComponent<UISprite>().color == level.normal);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DialogRestoresTheStateItCovered()
	{
		Harness.Start("Garage");
		Harness.Click(Play);
		UI.ShowDialogPanel();
		// A second call while the dialog is shown keeps ChapterSelection as the covered state
		// instead of recording the dialog itself.
		UI.ShowDialogPanel();
		Assert.Equal(UIState.ChapterSelection, UI.lastState);
		Assert.True(AdAndIAPManager.instance.isShowingBannerAd);
		// Escape closes the dialog and restores the covered screen, after which the banner flag
		// reads false.
		Harness.Key(KeyCode.Escape);
		AssertAt(UIState.ChapterSelection, "UIRoot/ChapterSelection");
		Assert.False(Harness.Shown(Dialog));
		Assert.False(AdAndIAPManager.instance.isShowingBannerAd);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// From the multiplayer choice, Back returns to the main menu; from customisation it returns to
	/// car selection with the stats shown.
	/// </summary>
	[Theory]
	[InlineData(UIState.MainMenu, "UIRoot/MainMenu", "UIRoot/MainMenu/MultiPlayer")]
	[InlineData(UIState.CarSelection, "UIRoot/CarStats", Play, Chapter1, Level1, Cars + "/Customize")]
	public void BackButtonStepsBackPerState(UIState state, string shown, params string[] clicks)
	{
		Harness.Start("Garage");
		Walk(clicks);
		Harness.Click("TopPanel/Back");
		AssertAt(state, shown);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ChaptersBeyondLocalDataAreLocked()
	{
		// The first start only supplies a data folder. The chapter file is written there before
		// the garage loads from it.
		string data = Harness.Start();
		File.WriteAllText(Path.Combine(data, "ChapterInfo.txt"), "[ { \"name\": \"Track_1\" }, { \"name\": \"Night Run\" } ]");
		Harness.Start("Garage", data);
		Harness.Click(Play);
		Transform list = Harness.Find("UIRoot/ChapterSelection/ScrollView/WrapContent").transform;
		// Two chapters in the data file give five entries. Those past the data read "Coming Soon",
		// carry a lock and ignore clicks.
		Assert.Equal(5, list.childCount);
		Chapter second = list.GetChild(1).GetComponent<Chapter>(), third = list.GetChild(2).GetComponent<Chapter>();
		Assert.Equal("Night Run", second.chapterName.text);
		Assert.Equal("2", second.chapterNumber.text);
		Assert.Equal("Coming Soon", third.chapterName.text);
		Assert.True(third.lockSprite.gameObject.activeSelf && !second.lockSprite.gameObject.activeSelf);
		// SendMessage calls OnClick directly, and the frame lets the state change settle.
		third.SendMessage("OnClick");
		EngineHost.Frame();
		Assert.Equal(UIState.ChapterSelection, UI.uiState);
		second.SendMessage("OnClick");
		EngineHost.Frame();
		AssertAt(UIState.LevelSelection, "UIRoot/LevelSelection");
		Assert.Equal(2, PreferenceManager.selectedChapter);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Harness.Start("Garage");
		// OpenURL is written to the console here, so standard output is captured, then restored in
		// finally.
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try { Harness.Click("UIRoot/MainMenu/Rate"); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("OpenURL: market://details?id=", log.ToString());
	}
}
