// Tutorial, item unlock, inventory, touch race picker and pause menu, asset bundles, device metrics.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using RacingGameKit;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	/// <summary>
	/// PlayerPrefs key the bundle sample stores once it has loaded its bundle; it equals the URL
	/// the sample requests.
	/// </summary>
	const string SampleUrl = "https://downloads.example/bundles/Mustang.iphone.unity3d?dl=1&token_hash=YOUR_TOKEN_HASH";

	/// <summary>
	/// Sprite name of each pagination dot, in order. The current page shows "PageFill" and the
	/// others "Page", with null where none has been set yet.
	/// </summary>
	static string[] Pages() { return Harness.Find("Tutorial").GetComponent<UITutorial>().pagination.Select(s => s.spriteName).ToArray(); }

	/// <summary>
	/// Queues one touch and runs a frame so that scripts reading touches see it.
	/// </summary>
	static void Touch(TouchPhase phase, float x, float y)
	{
		EngineHost.Touches.Add(new Touch { phase = phase, position = new Vector2(x, y) });
		EngineHost.Frame();
	}

	/// <summary>A bundle file (a prefab named name) where WWW looks for the URL's path.</summary>
	static void Bundle(string data, string path, string name)
	{
		// The file sits under data/www followed by the URL's path, e.g.
		// data/www/bundles/Mustang.iphone.unity3d.
		string file = Path.Combine(data, "www", path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		// A JSON object holding only a name; the loaded bundle's main asset carries that name, as
		// the tests read back.
		File.WriteAllText(file, "{ \"name\": \"" + name + "\" }");
		WWW.LocalRoot = null;
	}

	[Fact]
	public void FirstRaceShowsTheTutorialUntilItIsSkipped()
	{
		Harness.Start("Garage");
		UIManager.instance.LoadSelectedLevel();
		EngineHost.Run(0.1f);
		Assert.Equal("TutorialScene", Application.loadedLevelName);
		// On the first entry the tutorial opens on page one.
		Assert.Equal(new[] { "PageFill", null, null }, Pages());
		Assert.False(Harness.Shown("Tutorial/SkipDialog"));
		// Escape toggles the skip dialog open and shut, and a third press opens it again without
		// any exception.
		Harness.Key(KeyCode.Escape);
		Assert.True(Harness.Shown("Tutorial/SkipDialog"));
		Harness.Key(KeyCode.Escape);
		Assert.False(Harness.Shown("Tutorial/SkipDialog"));
		Harness.Key(KeyCode.Escape);
		Assert.Empty(EngineHost.Exceptions);
		// Skipping clears the first-race flag and continues to the loading scene.
		Harness.Click("Tutorial/SkipDialog/Skip");
		Assert.False(PreferenceManager.showTutorial);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
	}

	[Fact]
	public void CentredChildNFillsOnlyPageNMinusOne()
	{
		Harness.Start("TutorialScene");
		UICenterOnChild grid = Harness.Find("Tutorial/Pages/Grid").GetComponent<UICenterOnChild>();
		// Moving the grid 2560 units left and recentring fills only the third dot. CenterOn child
		// "1" then fills the first, so a child named N fills page N-1.
		grid.transform.Translate(-2560f, 0f, 0f);
		grid.Recenter();
		Assert.Equal(new[] { "Page", "Page", "PageFill" }, Pages());
		grid.CenterOn(Harness.Find("Tutorial/Pages/Grid/1").transform);
		Assert.Equal(new[] { "PageFill", "Page", "Page" }, Pages());
	}

	[Fact]
	public void ItemUnlockFollowsItsTimeline()
	{
		Harness.Start("ItemUnlock");
		UISprite lockIcon = Harness.Find("Unlock/Lock").GetComponent<UISprite>();
		AudioSource sound = Harness.Find("NGUI Sound").GetComponent<AudioSource>();
		Assert.True(Harness.Shown("Unlock/Lock"));
		Assert.False(Harness.Shown("Unlock/Item"));
		// Cleared so that the checks below see only sounds played by the unlock.
		sound.lastPlayed = null;
		Harness.Find("Unlock").GetComponent<ItemUnlockPlayer>().UnlockItem();
		// The timeline checked here: by 0.9 s there is no sound and the lock icon shows. By 1.1 s
		// the sound has played and the icon is open. At 2.1 s the icon is part way through its
		// scale and fade. By 2.3 s the 80 by 80 item replaces the lock.
		EngineHost.Run(0.9f);
		Assert.Null(sound.lastPlayed);
		Assert.Equal("LockIcon", lockIcon.spriteName);
		EngineHost.Run(0.2f);
		Assert.NotNull(sound.lastPlayed);
		Assert.Equal("UnlockIcon", lockIcon.spriteName);
		EngineHost.Run(1f);
		Assert.InRange(lockIcon.transform.localScale.x, 1.05f, 1.95f);
		Assert.InRange(lockIcon.alpha, 0.05f, 0.95f);
		Assert.False(Harness.Shown("Unlock/Item"));
		EngineHost.Run(0.2f);
		UISprite item = Harness.Find("Unlock/Item").GetComponent<UISprite>();
		Assert.True(Harness.Shown("Unlock/Item"));
		Assert.False(Harness.Shown("Unlock/Lock"));
		Assert.Equal(80, item.width);
		Assert.Equal(80, item.height);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void InventoryEquipsAttachesAndSwapsThroughSlots()
	{
		Harness.Start("Inventory");
		InvEquipment eq = Harness.Find("Player").GetComponent<InvEquipment>();
		// The starting equipment comes from the slots alone, with no EquipItems component on the
		// player.
		Assert.Null(eq.GetComponent<EquipItems>());
		Assert.Equal(0, eq.GetItem(InvBaseItem.Slot.Weapon).baseItemID);
		Assert.Equal(1, eq.GetItem(InvBaseItem.Slot.Shield).baseItemID);
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Body));
		Transform hand = Harness.Find("Player/Hand").transform;
		// The equipped sword is the hand's only child, placed at the hand's origin with unit
		// scale.
		Transform sword = Assert.Single(hand.Cast<Transform>());
		Assert.Equal(Vector3.zero, sword.localPosition);
		Assert.Equal(Vector3.one, sword.localScale);
		Assert.EndsWith(" Sword", Harness.Label("WeaponSlot"));

		// Clicking an occupied slot takes the item out: the slot empties, the model leaves the
		// hand and the label clears.
		Harness.Click("WeaponSlot");
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal(0, hand.childCount);
		Assert.Equal("", Harness.Label("WeaponSlot"));
		// The taken item is then dropped into empty bag slot 1 and keeps id 0.
		Harness.Click("Bag/1");
		Assert.EndsWith(" Sword", Harness.Label("Bag/1"));
		Assert.Equal(0, Harness.Find("Bag").GetComponent<UIItemStorage>().GetItem(1).baseItemID);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EquipRandomItemIdEqualsItsListIndex()
	{
		Harness.Start("Inventory");
		InvEquipment eq = Harness.Find("Player").GetComponent<InvEquipment>();
		List<InvBaseItem> items = InvDatabase.list[0].items;
		// Ten random rounds. In each, every filled slot's id must equal the index of its base item
		// in the first database list.
		for (int n = 0; n < 10; n++)
		{
			Harness.Click("Random");
			foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body })
			{
				InvGameItem item = eq.GetItem(slot);
				if (item != null) Assert.Equal(items.IndexOf(item.baseItem), item.baseItemID);
			}
		}
		// After ten rounds the body slot is filled.
		Assert.NotNull(eq.GetItem(InvBaseItem.Slot.Body));
	}

	[Theory]
	[InlineData(150f, "Race1")]
	[InlineData(450f, "Race2")]
	public void TouchPicksTheRaceUnlessItBeginsOrMisses(float x, string race)
	{
		Harness.Start("HofMenu");
		// The static field is reset so that the value checked later comes from this touch.
		HOFUI.m_sGlobalRaceName = "none";
		Touch(TouchPhase.Began, x, 150f);
		// Neither a touch that begins on the race nor a move elsewhere picks it. Only the touch
		// that ends on the race's position does.
		Touch(TouchPhase.Moved, 50f, 50f);
		Assert.Equal("HofMenu", Application.loadedLevelName);
		Touch(TouchPhase.Ended, x, 150f);
		Assert.Equal(race, HOFUI.m_sGlobalRaceName);
		Assert.Equal("Primary City", Application.loadedLevelName);
	}

	[Fact]
	public void PauseMenuDimsContinuesAndQuits()
	{
		Harness.Start("HofMenu");
		MobileCarController car = Harness.Find("Car").GetComponent<MobileCarController>();
		GUITexture bg = Harness.Find("Bg").GetComponent<GUITexture>(), cont = Harness.Find("Continue").GetComponent<GUITexture>();
		Assert.Equal(0f, bg.color.a);
		// Escape dims the screen: background alpha 0.6 and Continue alpha 0.3.
		Harness.Key(KeyCode.Escape);
		Assert.Equal(0.6f, bg.color.a, 3);
		Assert.Equal(0.3f, cont.color.a, 3);
		// A move at 640,650 and an end at 150,450 leave the game paused. A move over 150,450
		// followed by a frame resumes it and clears the dim.
		Touch(TouchPhase.Moved, 640f, 650f);
		Touch(TouchPhase.Ended, 150f, 450f);
		Assert.True(car.IsGamePaused());
		Touch(TouchPhase.Moved, 150f, 450f);
		EngineHost.Frame();
		Assert.False(car.IsGamePaused());
		Assert.Equal(0f, bg.color.a);
		// A second pause and then a stationary touch at 450,450 quit: the game is unpaused, the
		// time scale is back to 1 and PrimaryUI loads.
		Harness.Key(KeyCode.Escape);
		Touch(TouchPhase.Stationary, 450f, 450f);
		Assert.False(car.IsGamePaused());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("PrimaryUI", Application.loadedLevelName);
	}

	[Fact]
	public void PauseMenuPrefersTheNoButtonController()
	{
		Harness.Start();
		// The scene is loaded directly so that the extra controller can be added before a frame
		// runs.
		SceneFile.LoadScene(Path.Combine(EngineHost.SceneFolder, "HofMenu.json"));
		Harness.Find("Car").AddComponent<NoBtnMobileCarController>();
		EngineHost.Frame();
		Harness.Key(KeyCode.Escape);
		// The move that resumes the game in the test above here leaves MobileCarController paused,
		// with the time scale at the default.
		Touch(TouchPhase.Moved, 150f, 450f);
		Assert.Equal(PreferenceManager.defaultTimeScale, Time.timeScale);
		Assert.True(Harness.Find("Car").GetComponent<MobileCarController>().IsGamePaused());
	}

	[Fact]
	public void PostRaceScreenLoadsTheMenuOnceTheRaceIsFinished()
	{
		Harness.Start("HofMenu");
		Race_Manager race = Harness.Find("PostRace").GetComponent<Race_Manager>();
		// Within five seconds the race starts, and the menu does not load while it runs.
		EngineHost.Run(5f);
		Assert.True(race.IsRaceStarted);
		Assert.Equal("HofMenu", Application.loadedLevelName);
		// One lap completes the race in this scene, and the next frame loads PrimaryUI.
		race.CompleteLap();
		EngineHost.Frame();
		Assert.Equal("PrimaryUI", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AssetBundleSampleInstantiatesTheBundleOrReportsTheError(bool present)
	{
		string data = Harness.Start();
		// Without the file the request fails: there is no clone and no key, the progress text
		// stays at 0% and one exception is recorded.
		if (present) Bundle(data, "bundles/Mustang.iphone.unity3d", "Mustang");
		EngineHost.LoadScene("Bundles");
		EngineHost.Run(0.1f);
		Assert.Equal(present, EngineHost.Find("Mustang(Clone)") != null);
		Assert.Equal(present, PlayerPrefs.HasKey(SampleUrl));
		Assert.Equal(present ? "" : "0%", Harness.Find("Sample").GetComponent<GUIText>().text);
		Assert.Equal(present ? 0 : 1, EngineHost.Exceptions.Count);
	}

	[Fact]
	public void AssetBundleSampleLoadsAgainOnceItsUrlIsMarked()
	{
		string data = Harness.Start();
		Bundle(data, "bundles/Mustang.iphone.unity3d", "Mustang");
		// With the URL already marked, the bundle must still load and its prefab be instantiated.
		PlayerPrefs.SetString(SampleUrl, "true");
		EngineHost.LoadScene("Bundles");
		EngineHost.Run(0.1f);
		Assert.NotNull(EngineHost.Find("Mustang(Clone)"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AbTestFetchesTheTrackBundleAndLoadsTheTrack()
	{
		string data = Harness.Start();
		Bundle(data, "wpassetbundle/Track_1.unity3d", "Track_1");
		EngineHost.LoadScene("AbTest");
		AbTest ab = Harness.Find("AbTest").GetComponent<AbTest>();
		EngineHost.Frame();
		// The private bundle field is read by reflection to show that the download finished within
		// one frame.
		Assert.NotNull(typeof(AbTest).GetField("bundle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ab));
		Assert.Equal("Track_1", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingSceneLoadsTheChapterBundleThenItsTrack()
	{
		string data = Harness.Start("Garage");
		Bundle(data, "chapters/Track_1.unity3d", "Track_1Assets");
		// With this static switch false, the loading scene fetches the chapter bundle instead of
		// using the build settings; finally restores it for other tests.
		Game.loadTrackFromBuildSetting = false;
		try
		{
			EngineHost.LoadScene("LoadingScene");
			LoadingScene loading = Harness.Find("LoadingScene").GetComponent<LoadingScene>();
			EngineHost.Frame();
			Assert.Equal("Track_1Assets", loading.bundle.mainAsset.name);
			Assert.Equal("Track_1", Application.loadedLevelName);
		}
		finally { Game.loadTrackFromBuildSetting = true; }
	}

	/// <summary>The device the metrics are read from, once, as the class is first used on Android.</summary>
	static void TabletDevice()
	{
		RuntimePlatform was = EngineHost.Platform;
		// Android must be the platform while the static constructor reads the metrics, and the
		// previous platform is restored afterwards.
		EngineHost.Platform = RuntimePlatform.Android;
		var values = new Dictionary<string, object> { { "widthPixels", 1600 }, { "heightPixels", 2560 }, { "xdpi", 320f }, { "ydpi", 320f }, { "density", 2f }, { "MODEL", "Tab10" } };
		// Values that the Java-side queries return for the device under test.
		foreach (var v in values) AndroidJavaObject.HostValues[v.Key] = v.Value;
		// Runs the static constructor. The runtime runs it at most once per type, so later calls
		// keep the first readings.
		RuntimeHelpers.RunClassConstructor(typeof(DisplayMetricsForDevice).TypeHandle);
		EngineHost.Platform = was;
	}

	[Fact]
	public void AndroidMetricsComeFromTheDeviceAndATenInchScreenIsATablet()
	{
		TabletDevice();
		Assert.Equal("Tab10", DisplayMetricsForDevice.model);
		Assert.Equal(2f, DisplayMetricsForDevice.Density);
		Assert.False(DisplayMetricsForDevice.isAndroidPhone());
		// 1600/320 gives 5 inches wide and 2560/320 gives 8 tall, so the diagonal is sqrt(25+64) =
		// 9.434 inches, which counts as a tablet.
		Assert.Equal(9.434f, DisplayMetricsForDevice.androidDevSize, 3);
	}

	/// <summary>
	/// 384 pixels at 64 dpi is exactly 6 inches and still a phone; 385 pixels gives about 6.016
	/// inches and a tablet.
	/// </summary>
	[Theory]
	[InlineData(384, 0, 64f, true)]
	[InlineData(385, 0, 64f, false)]
	public void OverSixInchesIsATablet(int width, int height, float dpi, bool phone)
	{
		TabletDevice();
		string[] names = { "WidthPixels", "HeightPixels", "XDPI", "YDPI" };
		object[] set = { width, height, dpi, dpi };
		PropertyInfo[] props = names.Select(n => typeof(DisplayMetricsForDevice).GetProperty(n)).ToArray();
		// The properties are static, so their values are saved here and put back in finally.
		object[] was = props.Select(p => p.GetValue(null)).ToArray();
		try
		{
			for (int i = 0; i < props.Length; i++) props[i].SetValue(null, set[i]);
			Assert.Equal(phone, DisplayMetricsForDevice.isAndroidPhone());
		}
		finally { for (int i = 0; i < props.Length; i++) props[i].SetValue(null, was[i]); }
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StartRaceButtonTurnsTheRaceOnForEveryoneOnceConnected(bool connected)
	{
		Harness.Start("HofMenu");
		// With Photon connected, the button turns every race part on. Without it the button still
		// hides, but the parts stay off.
		if (connected) PhotonNetwork.ConnectUsingSettings("1.0");
		EngineHost.Run(0.5f);
		EngineHost.PressedGUIButton = "Start Race";
		EngineHost.Run(0.1f);
		Assert.False(Harness.Shown("StartButton"));
		foreach (string part in new[] { "_StartPoint", "_WayPoints", "_SpawnPoints", "_RaceManager", "_FinishPoint" })
			Assert.Equal(connected, Harness.Shown("Race1/" + part));
	}
}
