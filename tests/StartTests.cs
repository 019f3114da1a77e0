// The start and the player data: seeded defaults, progression, collection, part configuration, tips.
using System.IO;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The seven JSON data files a start seeds. Each one is compared in its SimpleJSON
	/// re-serialised form, so the seeded copy must match the parsed and rewritten bundled file
	/// rather than the bundled bytes.
	/// </summary>
	static readonly string[] JsonFiles = { "ItemPurchaseInfo", "LevelProgressionInfo", "PlayerCarCollectionInfo", "GameTips", "Performance", "BodyParts", "Visuals" };

	/// <summary>
	/// Each call looks the object up again instead of holding a reference, so after Restart the
	/// helper reaches whatever the new start placed under that name.
	/// </summary>
	static LevelProgressionManager Progression() { return Harness.Find("Game").GetComponent<LevelProgressionManager>(); }
	static PlayerCarCollectionInfo Collection() { return Harness.Find("Game").GetComponent<PlayerCarCollectionInfo>(); }
	static CarConfigurationManager Configuration() { return Harness.Find("CarManager").GetComponent<CarConfigurationManager>(); }
	/// <summary>
	/// Reads a file from the bundled GameJSONData resources. This is the source the seeded copies
	/// in the data folder are checked against.
	/// </summary>
	static string Bundled(string file) { return File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "GameJSONData", file)); }

	/// <summary>A new start of the game on the same data folder.</summary>
	static void Restart(string data)
	{
		// Fails on exceptions left over from the first run before starting again, so they are not
		// mixed up with errors from the second start.
		Assert.Empty(EngineHost.Exceptions);
		// Reuses the given folder, so the second start reads the files the first one saved.
		Harness.Start("Garage", data);
	}

	[Fact]
	public void StartOnEmptyFolderSeedsTheDataAndOpensTheMainMenu()
	{
		string data = Harness.Start("Garage");
		foreach (string f in JsonFiles)
			Assert.Equal(JSON.Parse(Bundled(f + ".json")).ToString(), File.ReadAllText(Path.Combine(data, f + ".json")));
		foreach (string car in CarManager.cars)
			Assert.Equal(Bundled("Mobile/" + car + ".txt"), File.ReadAllText(Path.Combine(data, car + ".txt")));
		Assert.Equal(Bundled("ChapterInfo.txt"), File.ReadAllText(Path.Combine(data, "ChapterInfo.txt")));
		// The single entry comes from the seeded ChapterInfo.txt.
		Assert.Single(Harness.Find("JSONManager").GetComponent<JSONReaderWriter>().LocalChapterABDataHolder);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnExistingFileIsNeverOverwritten()
	{
		// Starts only to obtain a data folder, which is filled by hand before the real start.
		string data = Harness.Start();
		string progression = "{\"Race1\":{\"locked\":true}}";
		File.WriteAllText(Path.Combine(data, "LevelProgressionInfo.json"), progression);
		File.WriteAllText(Path.Combine(data, "Audi.txt"), "edited");
		File.WriteAllText(Path.Combine(data, "ChapterInfo.txt"), "[{\"name\":\"Mine\"}]");
		Harness.Start("Garage", data);
		Assert.Equal(progression, File.ReadAllText(Path.Combine(data, "LevelProgressionInfo.json")));
		Assert.Equal("edited", File.ReadAllText(Path.Combine(data, "Audi.txt")));
		// The hand-written chapter list, not the bundled one, is what gets loaded.
		Assert.Equal("Mine", Harness.Find("JSONManager").GetComponent<JSONReaderWriter>().LocalChapterABDataHolder[0].AssetBundleName);
		// The written progression holds only Race1, locked, so nothing counts as completed out of
		// one race.
		Assert.Equal(0, Game.instance.GetCompletedRaceCount());
		Assert.Equal(1, Game.instance.GetTotalRaceCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GameSummarisesTheSeededData()
	{
		Harness.Start("Garage");
		Assert.Equal(1, Game.instance.GetCompletedRaceCount());
		Assert.Equal(3, Game.instance.GetTotalRaceCount());
		// One of three races gives 33. After Race2 is unlocked, two of three give 67, so the
		// percent is rounded rather than truncated.
		Assert.Equal(33, Game.instance.GameCompletionPercent());
		Assert.Equal(1, Game.instance.GetUnlockedCarCount());
		// One unlocked car out of ten in the seeded collection.
		Assert.Equal(10, Game.instance.GetTotalCarCount());
	}

	[Fact]
	public void NoDataFilesGiveZeroRacesAndZeroPercent()
	{
		Harness.Start();
		// Game and its two data components are built and wired by hand, with no seeded data behind
		// them.
		GameObject go = new GameObject("Game");
		LevelProgressionManager progression = go.AddComponent<LevelProgressionManager>();
		PlayerCarCollectionInfo collection = go.AddComponent<PlayerCarCollectionInfo>();
		Game game = go.AddComponent<Game>();
		game.levelProgressionManager = progression;
		game.playerCarCollectionInfo = collection;
		// Runs one frame so the new components' start-up code executes before they are queried.
		EngineHost.Frame();
		Assert.Equal(0, game.GetCompletedRaceCount());
		Assert.Equal(0, game.GetTotalRaceCount());
		// A total of zero races yields 0 rather than an error from dividing by zero.
		Assert.Equal(0, game.GameCompletionPercent());
		Assert.Equal(0, game.GetUnlockedCarCount());
		Assert.Equal(0, game.GetTotalCarCount());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ProgressionChangesSurviveARestart()
	{
		string data = Harness.Start("Garage");
		Assert.True(Progression().IsRaceLocked("Race2"));
		Assert.Equal("TimeTrial", Progression().GetRaceType("Race2"));
		Assert.Equal("Camaro", Progression().GetUnlockedCar("Race2"));
		Assert.Equal(2, Progression().GetUnlockableCount("Race2"));
		Assert.Equal("Nitro_2", Progression().GetUnlockableAtIndex("Race2", 1));
		Assert.Equal(1500, Progression().GetCashEarned("Race2"));
		Assert.Equal(15, Progression().GetRespectEarned("Race2"));
		// Race2 is seeded locked. Unlocking it here is what lifts the completion percent to 67
		// after the restart.
		Progression().SetRaceLockState("Race2", false);
		Progression().SetBestTime("Race2", 61.5f);
		// The changes are saved explicitly before restarting, because the new start reads its
		// values from the folder.
		Progression().SaveLevelProgression();
		Restart(data);
		Assert.False(Progression().IsRaceLocked("Race2"));
		Assert.Equal(61.5f, Progression().GetBestTime("Race2"));
		Assert.Equal(67, Game.instance.GameCompletionPercent());
	}

	[Fact]
	public void CarCollectionChangesSurviveARestart()
	{
		string data = Harness.Start("Garage");
		Assert.Equal("CAMARO", Collection().GetCarDisplayName("Camaro"));
		Assert.Equal(20000, Collection().GetCarPrice("Camaro"));
		Assert.Equal(3, Collection().GetCarUnlockedAtLevel("Camaro"));
		// Camaro is seeded locked and not purchased.
		Assert.True(Collection().GetCarLockState("Camaro"));
		Assert.False(Collection().GetCarPurchaseState("Camaro"));
		Collection().SetCarLockedState("Camaro", false);
		Collection().SetCarPurchaseState("Camaro", true);
		Collection().SaveCarCollectionInfo();
		Restart(data);
		Assert.False(Collection().GetCarLockState("Camaro"));
		Assert.True(Collection().GetCarPurchaseState("Camaro"));
		// Unlocking Camaro raises the unlocked count from the seeded 1 to 2.
		Assert.Equal(2, Game.instance.GetUnlockedCarCount());
	}

	[Fact]
	public void PartConfigurationChangesSurviveARestart()
	{
		string data = Harness.Start("Garage");
		CarConfigurationManager c = Configuration();
		// Parts are addressed either by part and index or by name. Later asserts read one form
		// after writing the other, so both must resolve to the same entry.
		Assert.True(c.IsCarBodyPartLocked(ECarParts.Hood, 2));
		Assert.Equal(1500, c.GetCarBodyPartPrice(ECarParts.Hood, 2));
		Assert.True(c.IsBodyPartApplied("Hood_1"));
		Assert.Equal("Hood_1", c.GetBodyPartName(ECarParts.Hood));
		Assert.Equal(300, c.GetCarPerformancePartMaxPower(1));
		Assert.Equal(3f, c.GetCarPerformancePartNitroTime(1));
		Assert.Equal("Street", c.GetCarPerformancePartTireType(1, true));
		Assert.Equal("FF0000", c.GetCarVisualPartColor(ECarParts.BodyPaint, 1));
		c.ChangeBodyPartLockState(ECarParts.Hood, 2, false);
		c.SetBodyPartApplied("Hood_2", true);
		c.SetCarPerformancePartLockState(ECarParts.Engine, 2, false);
		c.SetCarVisualPartColor(ECarParts.BodyPaint, 1, "00FF00");
		c.SetNumberPlateText("FAST 1");
		// Body parts, performance and visuals are each saved by their own call. All three run so
		// every change reaches disk.
		c.SaveBodyPartsUpdates();
		c.SavePerformanceUpdates();
		c.SaveVisualUpdates();
		Restart(data);
		c = Configuration();
		Assert.False(c.IsCarBodyPartLocked("Hood_2"));
		Assert.True(c.IsBodyPartApplied(ECarParts.Hood, 2));
		Assert.False(c.IsCarPerformancePartLocked(ECarParts.Engine, 2));
		Assert.Equal("00FF00", c.GetCarVisualPartColor(ECarParts.BodyPaint, 1));
		Assert.Equal("FAST 1", c.GetNumberPlateText());
	}

	[Fact]
	public void AMissingKeyReadsAsZeroOrFalseAndAWriteCreatesIt()
	{
		Harness.Start("Garage");
		// Race9, NoCar and performance index 9 are absent from the seeded data. Reads of them fall
		// back to false, 0, 0f or null instead of throwing.
		Assert.False(Progression().IsRaceLocked("Race9"));
		Assert.Equal(0, Progression().GetCashEarned("Race9"));
		Assert.Null(Progression().GetRaceType("Race9"));
		Assert.Equal(0, Collection().GetCarPrice("NoCar"));
		Assert.False(Collection().GetCarPurchaseState("NoCar"));
		Assert.Equal(0, Configuration().GetCarPerformancePartMaxPower(9));
		Assert.Equal(0f, Configuration().GetCarPerformancePartCamber(9));
		// Writing to a missing race adds it, so the total race count goes from the seeded 3 to 4.
		Progression().SetRaceLockState("Race9", true);
		Assert.True(Progression().IsRaceLocked("Race9"));
		Assert.Equal(4, Game.instance.GetTotalRaceCount());
	}

	[Fact]
	public void AIRacerCarFollowsTheSelectedLevel()
	{
		Harness.Start("Garage");
		// The result depends on the static selected level as well as the race index. With level 2
		// and index 1, the seeded data yields M3Coupe.
		PreferenceManager.selectedLevel = 2;
		Assert.Equal("M3Coupe", Progression().GetAIRacerCarNameForRace(1));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LoadingSceneShowsASeededTip(bool seeded)
	{
		string data = Harness.Start("Garage");
		// In the unseeded case the tips file is removed after start-up, so only the loading scene
		// finds it missing.
		if (!seeded) File.Delete(Path.Combine(data, "GameTips.json"));
		Application.LoadLevelAdditive("LoadingScene");
		EngineHost.Frame();
		UILabel tip = Harness.Find("GameTipsManager/Tip").GetComponent<UILabel>();
		// A second frame gives the scene time to set the tip before it is read.
		EngineHost.Frame();
		Assert.Empty(EngineHost.Exceptions);
		// Without a tips file, the label stays empty and no exception is raised.
		if (!seeded) { Assert.Equal("", tip.text); return; }
		JSONNode tips = JSON.Parse(File.ReadAllText(Path.Combine(data, "GameTips.json")));
		bool found = false;
		// The test passes if the shown tip equals any one of the seeded tips.
		for (int i = 0; i < tips.Count; i++) found |= tip.text == (string)tips[i];
		Assert.True(found, "not a seeded tip: " + tip.text);
	}
}
