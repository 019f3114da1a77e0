// Single-player race: loading scene, race state machine and HUD, through the example's scenes.
using System.Collections.Generic;
using RacingGameKit;
using UnityEngine;
using Xunit;

public class RaceTests
{
	const string Hud = "GameSceneHUD/Camera/";

	/// <summary>
	/// Both lookups run afresh on each call, so they find the objects of whichever scene is loaded
	/// now.
	/// </summary>
	static UIGameSceneHUD HudOf() { return Harness.Find("GameSceneHUD").GetComponent<UIGameSceneHUD>(); }
	static Race_Manager Manager() { return Harness.Find("_RaceManager").GetComponent<Race_Manager>(); }

	/// <summary>From the garage (which holds the persistent managers) through LoadingScene into a started race.</summary>
	static UIGameSceneHUD Race()
	{
		Harness.Start("Garage");
		// isGod is cleared after the restart but before the race scene loads.
		Game.isGod = false;
		EngineHost.LoadScene("LoadingScene");
		EngineHost.Run(5f);
		Assert.True(Manager().IsRaceStarted);
		return HudOf();
	}

	[Fact]
	public void RaceFromCarSelectionCountsDownAndRuns()
	{
		Harness.Start("Garage");
		PreferenceManager.showTutorial = false;   // skipped on an earlier race
		// Track_1 is already in RaceGoingOn after 0.1 s, before the countdown has ended.
		UIManager.instance.LoadSelectedLevel();
		EngineHost.Run(0.1f);
		Assert.Equal("Track_1", Application.loadedLevelName);
		Assert.Equal(EInGameState.RaceGoingOn, GameManager.instance.m_eInGameState);
		Assert.Equal(EGameState.InGame, GlobalManager.instance.m_eGameState);

		string[] marks = { "Three", "Two", "One", "Go" };
		var seen = new List<string>();
		// Within at most 300 frames, each frame checks that no more than one mark is shown and
		// records a mark only when it differs from the last one, so the sequence must be exactly
		// Three, Two, One, Go.
		for (int i = 0; i < 300 && !Manager().IsRaceStarted; i++)
		{
			EngineHost.Frame();
			List<string> shown = new List<string>(System.Array.FindAll(marks, m => Harness.Shown(Hud + "CountDown/" + m)));
			Assert.True(shown.Count <= 1);
			if (shown.Count == 1 && (seen.Count == 0 || seen[seen.Count - 1] != shown[0])) seen.Add(shown[0]);
		}
		Assert.Equal(marks, seen);
		// 2.2 s after the start the marks are gone, the clock reads 00:02, and the HUD shows lap 1
		// of 2, three racers and first place.
		EngineHost.Run(2.2f);
		Assert.DoesNotContain(marks, m => Harness.Shown(Hud + "CountDown/" + m));
		Assert.Equal("00:02", Harness.Label(Hud + "Stats/Time"));
		Assert.Equal("1/2", Harness.Label(Hud + "Stats/Laps"));
		Assert.Equal("/3", Harness.Label(Hud + "Stats/TotalRacers"));
		Assert.Equal("1", Harness.Label(Hud + "Stats/Standing"));
		Assert.Equal("Kmh", Harness.Label(Hud + "Stats/SpeedUnit"));
		Assert.True(int.Parse(Harness.Label(Hud + "Stats/Speed")) > 0);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PauseResumeAndQuitToMainMenu()
	{
		Race();
		Harness.Key(KeyCode.Escape);
		Assert.True(Harness.Shown(Hud + "PauseScreen"));
		Assert.Equal(EInGameState.GamePauseScreen, GameManager.instance.m_eInGameState);
		// While paused the time scale is 0, so 2 s of frames leaves the race clock unchanged.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(SoundManager.instance.audioSource.mute);
		string time = Harness.Label(Hud + "Stats/Time");
		EngineHost.Run(2f);
		Assert.Equal(time, Harness.Label(Hud + "Stats/Time"));

		Harness.Key(KeyCode.Escape);
		Assert.False(Harness.Shown(Hud + "PauseScreen"));
		Assert.Equal(EInGameState.RaceGoingOn, GameManager.instance.m_eInGameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(SoundManager.instance.audioSource.mute);

		// a downward swipe pauses too
		foreach (var (phase, y) in new[] { (TouchPhase.Began, 500f), (TouchPhase.Moved, 300f), (TouchPhase.Ended, 300f) })
		{
			EngineHost.Touches.Add(new Touch { phase = phase, position = new Vector2(600f, y) });
			EngineHost.Frame();
		}
		Assert.True(Harness.Shown(Hud + "PauseScreen"));
		Harness.Key(KeyCode.Escape);

		// so does the app going to the background
		EngineHost.AppMessage("OnApplicationPause", true);
		Assert.True(Harness.Shown(Hud + "PauseScreen"));
		Assert.Equal(0f, Time.timeScale);

		// Quit in single player goes to the garage's main menu and sets the time scale back to 1.
		Harness.Click(Hud + "PauseScreen/Table/Quit");
		EngineHost.Run(0.2f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(EGameState.Garage, GlobalManager.instance.m_eGameState);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Both laps done: the finish line's host call, as the example's `Race_Manager.CompleteLap`.</summary>
	static void Finish()
	{
		Manager().CompleteLap();
		Manager().CompleteLap();
		EngineHost.Run(0.2f);
	}

	[Fact]
	public void FinishShowsTheResultPaysTheRaceAndContinuesToTheGarage()
	{
		string data = Harness.Start("Garage");
		EngineHost.LoadScene("LoadingScene");
		EngineHost.Run(5f);
		// Finishing first of three pays 1000 cash and 10 respect, and turns on the finish line
		// camera.
		Finish();
		Assert.Equal(EInGameState.RaceResultScreen, GameManager.instance.m_eInGameState);
		Assert.True(Harness.Find("FinishLineCam").GetComponent<Camera>().enabled);
		Assert.Equal("1/3", Harness.Label(Hud + "LevelEndScreen/Standing"));
		Assert.Equal("1000", Harness.Label(Hud + "LevelEndScreen/Rewards/Cash"));
		Assert.Equal("10", Harness.Label(Hud + "LevelEndScreen/Rewards/Respect"));
		// Escape on the result screen does not open the pause screen.
		Harness.Key(KeyCode.Escape);
		Assert.False(Harness.Shown(Hud + "PauseScreen"));
		Harness.Click(Hud + "LevelEndScreen/Continue");
		EngineHost.Run(0.5f);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
		Assert.Empty(EngineHost.Exceptions);

		// a new start reads it all back
		Harness.Start("Garage", data);
		Assert.Equal("1000", Harness.Label("TopPanel/Cash"));
		Assert.Equal("11", Harness.Label("TopPanel/Respect"));
		LevelProgressionManager progression = Game.instance.levelProgressionManager;
		Assert.False(progression.IsRaceLocked("Race2"));
		Assert.True(progression.GetBestTime("Race1") > 0f);
		Assert.False(Game.instance.playerCarCollectionInfo.GetCarLockState("Aventador"));
		CarConfigurationManager configuration = CarManager.instance.GetComponent<CarConfigurationManager>();
		Assert.False(configuration.IsCarBodyPartLocked("Hood_2") || configuration.IsCarPerformancePartLocked("Engine_2"));
	}

	[Theory]
	[InlineData(1f, 1f)]
	[InlineData(100f, 4.5f)]
	public void BestTimeIsKeptOnlyWhenBetter(float best, float expected)
	{
		Race();
		Game.instance.levelProgressionManager.SetBestTime("Race1", best);
		// TimeTotal set just before the finish becomes the race time compared with the stored
		// best.
		Manager().TimeTotal = 4.5f;
		Finish();
		Assert.Equal(expected, Game.instance.levelProgressionManager.GetBestTime("Race1"));
	}

	[Fact]
	public void HudInitWaitsForTheRaceStartEvent()
	{
		Harness.Start("Garage");
		EngineHost.LoadScene("LoadingScene");	// its Start queues the track and the HUD, which wake at the frame's end
		UIGameSceneHUD hud = HudOf();
		// Until the frame ends the HUD has no race manager and an empty unit label; one frame
		// later both are set.
		Assert.True(GameManager.instance.m_eInGameState < EInGameState.RaceGoingOn);
		Assert.Null(hud.raceManager);
		Assert.Equal("", Harness.Label(Hud + "Stats/SpeedUnit"));
		EngineHost.Frame();
		Assert.Same(Manager(), hud.raceManager);
		Assert.Equal("Kmh", Harness.Label(Hud + "Stats/SpeedUnit"));
	}

	[Fact]
	public void SpeedIsShownInTheSavedUnit()
	{
		UIGameSceneHUD hud = Race();
		Drivetrain drivetrain = Harness.Find("Player1").GetComponent<Drivetrain>();
		// A velocity of -25 reads 90 in Kmh and 56 in Mph, so the sign is dropped; 90 km/h is
		// about 55.9 mph, which rounds to 56.
		foreach (var (unit, shown) in new[] { ("Kmh", "90"), ("Mph", "56") })
		{
			PreferenceManager.SpeedUnit = unit;
			hud.UpdateSpeedUnit();
			drivetrain.velo = -25f;
			hud.UpdateUI();
			Assert.Equal(shown, Harness.Label(Hud + "Stats/Speed"));
			Assert.Equal(unit, Harness.Label(Hud + "Stats/SpeedUnit"));
		}
	}

	[Theory]
	[InlineData(0f, "00:00:00")]
	[InlineData(3725f, "02:05")]
	public void FormatTime(float seconds, string expected)
	{
		Harness.Start();
		GameObject go = new GameObject("hud");
		// The object is made inactive before the component is added, so the component's Awake does
		// not run and FormatTime is called on a component with no scene set up.
		go.SetActive(false);
		Assert.Equal(expected, go.AddComponent<UIGameSceneHUD>().FormatTime(seconds, false, 2));
	}

	[Fact]
	public void SlowMotionFiveTimesThenNoneLeft()
	{
		Race();
		// Each press takes the count label down by one from 4, holds the time scale at 0.4 for
		// more than 7 s, and has it back at 1 within 8 s.
		for (int i = 0; i < UIGameSceneHUD.MAX_SLOWMO_COUNT; i++)
		{
			Harness.Click(Hud + "SlowMo");
			Assert.Equal((4 - i).ToString(), Harness.Label(Hud + "SlowMo/Count"));
			Assert.Equal(0.4f, Time.timeScale);
			EngineHost.Run(7f);
			Assert.Equal(0.4f, Time.timeScale);
			EngineHost.Run(1f);
			Assert.Equal(1f, Time.timeScale);
		}
		// One more press leaves the count at 0, shows NO SLO-MO LEFT and keeps normal speed.
		Harness.Click(Hud + "SlowMo");
		Assert.Equal("0", Harness.Label(Hud + "SlowMo/Count"));
		Assert.Equal("NO SLO-MO LEFT", Harness.Label(Hud + "GameStatus"));
		EngineHost.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NitroFiveTimesUnlessGod(bool god)
	{
		Race();
		Game.isGod = god;
		NoBtnMobileCarController car = Harness.Find("Player1").GetComponent<NoBtnMobileCarController>();
		UISlider bar = Harness.Find(Hud + "NitroBar").GetComponent<UISlider>();
		// Each press leaves 0.2 less on the bar, from 0.8 down to 0 after the fifth, with 5.5 s of
		// frames between presses.
		for (int i = 0; i < 5; i++)
		{
			Harness.Click(Hud + "Nitro");
			Assert.Equal(0.8f - 0.2f * i, bar.value, 3);
			Assert.True(car.nitroTimeLeft > 0f);
			EngineHost.Run(5.5f);
		}
		// A sixth press still boosts in god mode; otherwise it gives no boost and shows NO NOS
		// LEFT.
		Harness.Click(Hud + "Nitro");
		Assert.Equal(god, car.nitroTimeLeft > 0f);
		Assert.Equal(!god, Harness.Shown(Hud + "GameStatus") && Harness.Label(Hud + "GameStatus") == "NO NOS LEFT");
		// isGod is cleared again so that the flag does not carry into later tests.
		Game.isGod = false;
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACarWithoutTheTapFreeControllerTakesNitroAndResetsThroughItsAxisController()
	{
		Harness.Start("Garage");
		EngineHost.LoadScene("LoadingScene");
		GameObject car = Harness.Find("Player1");
		// The controller is swapped before the race starts, so the HUD's Nitro and Reset buttons
		// act through AxisCarController.
		Object.DestroyImmediate(car.GetComponent<NoBtnMobileCarController>());
		AxisCarController axis = car.AddComponent<AxisCarController>();
		EngineHost.Run(5f);
		Harness.Click(Hud + "Nitro");
		Assert.Equal(1, axis.nosCounter);
		// After the car is moved 30 along x, Reset brings it back below that.
		car.transform.position += new Vector3(30f, 0f, 0f);
		Harness.Click(Hud + "Reset");
		Assert.True(car.transform.position.x < 30f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CameraButtonFlipsTheViewOnlyOnceTheRaceIsOn()
	{
		Harness.Start("Garage");
		EngineHost.LoadScene("LoadingScene");
		// At 1 s the race has not started, so the camera button leaves view 0; 4 s later each
		// press toggles between views 0 and 1.
		EngineHost.Run(1f);
		Race_Camera camera = Harness.Find("_GameCamera").GetComponent<Race_Camera>();
		Harness.Click(Hud + "ChangeCamera");
		Assert.Equal(0, camera.CurrentView);
		EngineHost.Run(4f);
		Harness.Click(Hud + "ChangeCamera");
		Assert.Equal(1, camera.CurrentView);
		Harness.Click(Hud + "ChangeCamera");
		Assert.Equal(0, camera.CurrentView);
	}
}
