// Local two-player race over Bluetooth: handshake, start, car-state exchange and the message rules.
using System.Globalization;
using UnityEngine;
using Xunit;

public class BluetoothTests
{
	/// <summary>
	/// Shared manager instance. It outlives scene reloads, so every test that reads its flags sets
	/// them itself, as Garage() and the theories below do.
	/// </summary>
	static BluetoothManager Bt { get { return BluetoothManager.Instance; } }

	/// <summary>
	/// Path prefix of the instantiated dialog where connection prompts and results are written.
	/// </summary>
	const string Dialog = "UIRoot/Camera/Dialog(Clone)/";
	/// <summary>
	/// Path prefix of the local-multiplayer panel that holds the chapter, level, start and
	/// peer-finding controls.
	/// </summary>
	const string Panel = "UIRoot/LocalMultiPlayer/";

	/// <summary>Garage in local mode with no link; the BluetoothManager survives engine resets, so its session flags are cleared.</summary>
	static BluetoothManager Garage()
	{
		Harness.Start("Garage");
		BluetoothManager b = Bt;
		// The chained assignment sets all six session flags to false in one statement, so a host
		// role or a lost link left by an earlier test cannot leak into this one.
		b.IsConnectionEstablished = b.IsHost = b.IsRaceStartted = b.m_IsConnectionLost = b.m_IsConnectionRejected = b.IsOpponentDataRecieved = false;
		GlobalManager.instance.SetGameMode(EGameMode.LocalMultiPlayer);
		return b;
	}

	[Fact]
	public void HandshakeAsHostThenStartLoadsTheRaceWithBothCarsAndItsFinishTellsThePeer()
	{
		BluetoothManager b = Garage();
		Harness.Click("UIRoot/MainMenu/MultiPlayer");
		Harness.Click("UIRoot/MultiPlayer/Local");
		EngineHost.Run(1f);
		Harness.Click("UIRoot/CarSelectionRoot/CarSelection/Race");
		// In local mode, pressing Race starts the peer search.
		Assert.True(BluetoothPlugin.Searching);

		BluetoothPlugin.ConnectionRequest("Bob");
		EngineHost.Run(0.5f);
		Assert.Equal("DO YOU WISH TO CONNECT TO Bob?", Harness.Label(Dialog + "Description"));
		// Declining leaves no peer, and 1.2 seconds later the search is running again, so a
		// refused request does not end discovery.
		Harness.Click(Dialog + "No");
		Assert.Null(BluetoothPlugin.Peer);
		EngineHost.Run(1.2f);
		Assert.True(BluetoothPlugin.Searching);

		BluetoothPlugin.ConnectionRequest("Bob");
		EngineHost.Run(0.5f);
		// Accepting binds Bob as the peer, and the accepting side becomes host, as the H-1 in the
		// handshake below shows.
		Harness.Click(Dialog + "Yes");
		Assert.Equal("Bob", BluetoothPlugin.Peer);
		// "Alice" is the local device name; it appears as N-Alice in the handshake this side
		// sends.
		BluetoothPlugin.ConnectionEstablished("Alice");
		EngineHost.Frame();
		string car = PreferenceManager.SelectedCar, props = PreferenceManager.CarProperties;
		// Connecting sends exactly one message. It is type 7 and carries the local name, the
		// selected car, the saved part string and H-1 for host, as comma-separated key-value
		// fields after the type number and colon.
		Assert.Equal(new[] { "7:N-Alice,C-" + car + ",Y-" + props + ",H-1" }, BluetoothPlugin.Outgoing);
		// The peer declares H-0, the opposite role, which lets the connection stand (see the
		// handshake theory below).
		BluetoothPlugin.Deliver("7:N-Bob,C-Audi,Y-1|2,H-0");
		EngineHost.Run(0.5f);
		Assert.Equal("CONNECTED TO Bob", Harness.Label(Dialog + "Description"));
		Assert.True(b.IsHost && b.IsConnectionEstablished);

		Harness.Click(Dialog + "Ok");
		Harness.Click(Panel + "SelectChapter");
		Harness.Click("UIRoot/ChapterSelection/ScrollView/WrapContent/Chapter(Clone)");
		Harness.Click("UIRoot/LevelSelection/Level1");
		// Picking a level sends a type 9 message with chapter T-1 and level L-1 as the second
		// outgoing message.
		Assert.Equal("9:T-1,L-1", BluetoothPlugin.Outgoing[1]);
		Assert.Equal("SELECTED LEVEL :1", Harness.Label(Panel + "LevelLabel"));
		Harness.Click(Panel + "Start");
		// Start sends type 1 with the same chapter and level plus the part string.
		Assert.Equal("1:T-1,L-1,Y-" + props, BluetoothPlugin.Outgoing[2]);
		EngineHost.Run(1f);
		Assert.Equal("Track_1", Application.loadedLevelName);
		Assert.True(b.IsRaceStartted);
		// Race1/Player2 is the opponent's car. It is set up alongside the local Player1.
		Assert.True(Harness.Find("Race1/Player2").GetComponent<Car>().carSetupCompleted);
		Assert.True(Harness.Find("Player1").GetComponent<Car>().carSetupCompleted);

		EngineHost.Run(4.5f);
		EngineHost.AppMessage("OnApplicationPause", true);   // a local race does not pause
		Assert.False(Harness.Shown("GameSceneHUD/Camera/PauseScreen"));
		RacingGameKit.Race_Manager race = Harness.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>();
		race.CompleteLap();
		race.CompleteLap();
		EngineHost.Run(1f);
		Assert.Equal(EInGameState.RaceResultScreen, GameManager.instance.m_eInGameState);
		// Two completed laps finish the race. The finish is announced with a bare "10", sent
		// exactly once.
		Assert.Single(BluetoothPlugin.Outgoing, "10");
		Assert.Equal("1/2", Harness.Label("GameSceneHUD/Camera/LevelEndScreen/Standing"));   // no AI cars in a local race
		Assert.False(Harness.Shown("GameSceneHUD/Camera/LevelEndScreen/Rewards"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GuestRaceExchangesCarStateAndFollowsThePeer()
	{
		BluetoothManager b = Garage();
		Harness.Click("UIRoot/MainMenu/MultiPlayer");
		Harness.Click("UIRoot/MultiPlayer/Local");
		EngineHost.Run(1f);
		Harness.Click("UIRoot/CarSelectionRoot/CarSelection/Race");
		BluetoothPlugin.ConnectionEstablished("Alice");
		EngineHost.Frame();
		// A guest stays silent after connecting and answers only once the host's handshake
		// arrives.
		Assert.Empty(BluetoothPlugin.Outgoing);
		// The peer announces H-1, so this side answers as guest with H-0.
		BluetoothPlugin.Deliver("7:N-Bob,C-Audi,Y-1|1,H-1");
		EngineHost.Run(0.5f);
		Assert.Equal(new[] { "7:N-Alice,C-" + PreferenceManager.SelectedCar + ",Y-" + PreferenceManager.CarProperties + ",H-0" }, BluetoothPlugin.Outgoing);
		Assert.Equal("CONNECTED TO Bob", Harness.Label(Dialog + "Description"));
		// The guest follows the host: the level choice (type 9) and then the start (type 1) load
		// Track_1 without any local clicks.
		BluetoothPlugin.Deliver("9:T-1,L-1");
		BluetoothPlugin.Deliver("1:T-1,L-1,Y-1|1");
		EngineHost.Run(1f);
		Assert.Equal("Track_1", Application.loadedLevelName);
		Vector3 p1 = Harness.Find("Player1").transform.position;
		// Once racing, the latest outgoing message is a type 6 car state. It begins with Player1's
		// position and then the identity rotation 0,0,0,1, with backslashes between the parts.
		Assert.Contains("6:" + b.GetStringFromVector(p1) + "\\0,0,0,1\\", BluetoothPlugin.Outgoing[BluetoothPlugin.Outgoing.Count - 1]);

		Transform p2 = Harness.Find("Race1/Player2").transform;
		Vector3 start = p2.position;
		// The type 6 payload holds position 3,0.5,40, a rotation of 90 degrees about y (0.7071068
		// is both sine and cosine of 45 degrees), velocity 0,0,5 and a fourth zero vector.
		BluetoothPlugin.Deliver("6:3,0.5,40\\0,0.7071068,0,0.7071068\\0,0,5\\0,0,0");
		EngineHost.Run(1f);
		// The received velocity is placed on the opponent's rigidbody unchanged.
		Assert.Equal(new Vector3(0, 0, 5), p2.GetComponent<Rigidbody>().velocity);
		// After one second the opponent has moved more than 5 units along z from where it stood,
		// and its rotation has swung towards the received yaw.
		Assert.True(p2.position.z > start.z + 5f);
		Assert.True(p2.rotation.y > 0.2f);

		const string Hud = "GameSceneHUD/Camera/PauseScreen";
		// An opponent pause (type 3) shows the pause screen without its Resume button and sets the
		// time scale to 0. The resume comes from the peer: type 4 hides the screen again.
		BluetoothPlugin.Deliver("3:PausedByOpponent-True");
		EngineHost.Frame();
		Assert.True(Harness.Shown(Hud));
		Assert.False(Harness.Shown(Hud + "/Table/Resume"));
		Assert.Equal(0f, Time.timeScale);
		BluetoothPlugin.Deliver("4:Sample_data");
		EngineHost.Frame();
		Assert.False(Harness.Shown(Hud));

		// A "10" from the peer marks the non-player racer as finished, already before any frame
		// runs.
		BluetoothPlugin.Deliver("10");
		Assert.Contains(Harness.Find("_RaceManager").GetComponent<RacingGameKit.Race_Manager>().RegisteredRacers, r => !r.IsPlayer && r.RacerFinished);

		// Losing the link mid-race returns to the garage, reports the loss in the dialog and
		// reopens the peer-finding panel.
		BluetoothPlugin.ConnectionLost();
		EngineHost.Run(1f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal("CONNECTION GOT LOST WITH THE OPPONENT!", Harness.Label(Dialog + "Description"));
		Assert.True(Harness.Shown(Panel + "FindPeers"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Equal roles or a rejected request fail the handshake; a reject message fails the request.</summary>
	[Theory]
	[InlineData("7:N-Bob,C-Audi,Y-1,H-1", true, false, "CONNECTION FAILURE")]
	[InlineData("7:N-Bob,C-Audi,Y-1,H-0", false, false, "CONNECTION FAILURE")]
	[InlineData("7:N-Bob,C-Audi,Y-1,H-0", true, true, "CONNECTION FAILURE")]
	[InlineData("7:N-Bob,C-Audi,Y-1,H-1", false, false, "CONNECTION ESTABLISHED")]
	[InlineData("8", false, false, "CONNECTION FAILURE")]
	public void HandshakeFailsOnEqualRolesOrRejection(string message, bool host, bool rejected, string header)
	{
		BluetoothManager b = Garage();
		UIManager.instance.LoadSelectedLevel();
		BluetoothPlugin.ConnectionEstablished("Alice");
		// Role and rejection flag are forced after the connection callback, so each row sets them
		// directly.
		b.IsHost = host;
		b.m_IsConnectionRejected = rejected;
		// Peer H-1 against a local host, or peer H-0 against a local guest, is an equal role and
		// fails. Opposite roles fail only when the rejected flag is set, and a bare "8" fails in
		// any case.
		BluetoothPlugin.Deliver(message);
		EngineHost.Run(0.5f);
		Assert.Equal(header, Harness.Label(Dialog + "Header"));
		bool ok = header == "CONNECTION ESTABLISHED";
		// Success keeps both the manager flag and the plugin link. A failure drops the plugin
		// connection too.
		Assert.Equal(ok, b.IsConnectionEstablished);
		Assert.Equal(ok, BluetoothPlugin.Connected);
		// IsHost ends false in every row. On failure the role is cleared, and in the one success
		// row the local side was already guest.
		Assert.False(b.IsHost);
		// The peer-finding panel reappears only after a failure, so the player can search again.
		Assert.Equal(!ok, Harness.Shown(Panel + "FindPeers"));
	}

	/// <summary>What a received message may change: racing, paused, data received, chapter-level, scene, script exceptions.</summary>
	static string State()
	{
		// Joins the values with slashes, and a dash between chapter and level, so a single string
		// comparison checks them all. A guest that is not racing, with paused forced true and
		// nothing changed, reads "False/True/False/1-1/Garage/0".
		BluetoothManager b = Bt;
		return b.IsRaceStartted + "/" + b.HasPlayerPaused + "/" + b.IsOpponentDataRecieved + "/" + PreferenceManager.selectedChapter + "-" +
			PreferenceManager.selectedLevel + "/" + Application.loadedLevelName + "/" + EngineHost.Exceptions.Count;
	}

	/// <summary>
	/// Each row starts from the given racing flag, paused true and no data. While not racing, type
	/// 1 loads LoadingScene but leaves chapter-level at 1-1, and type 4 sets racing. While racing,
	/// type 1 and 12 are ignored, 2 ends racing, and 3 clears both racing and paused. Type 6 with a
	/// payload marks data received, while a bare 6 records one script exception. Type 9 sets
	/// chapter 2, level 3.
	/// </summary>
	[Theory]
	[InlineData("1:T-2,L-3,Y-1|2", false, "False/True/False/1-1/LoadingScene/0")]
	[InlineData("1:T-2,L-3,Y-1|2", true, "True/True/False/1-1/Garage/0")]
	[InlineData("2", true, "False/True/False/1-1/Garage/0")]
	[InlineData("3:PausedByOpponent-True", true, "False/False/False/1-1/Garage/0")]
	[InlineData("4:Sample_data", false, "True/True/False/1-1/Garage/0")]
	[InlineData("6:1,2,3\\0,0,0,1\\4,5,6\\0,0,0", true, "True/True/True/1-1/Garage/0")]
	[InlineData("6", true, "True/True/False/1-1/Garage/1")]
	[InlineData("9:T-2,L-3", false, "False/True/False/2-3/Garage/0")]
	[InlineData("12:x", true, "True/True/False/1-1/Garage/0")]
	public void ParseResponseActsOnEachMessageType(string message, bool racing, string expected)
	{
		Harness.Start("Garage");
		BluetoothManager b = Bt;
		BluetoothPlugin.ConnectionEstablished("Alice");
		// Each flag is set explicitly because the singleton keeps values from earlier tests.
		b.IsHost = false;
		b.IsRaceStartted = racing;
		b.HasPlayerPaused = true;
		b.IsOpponentDataRecieved = false;
		BluetoothPlugin.Deliver(message);
		// One frame lets a scene load requested by the message take effect before State() reads
		// the level name.
		EngineHost.Frame();
		Assert.Equal(expected, State());
	}

	/// <summary>
	/// Ids 0 and 3 send every 0.7 s, id 4 every 0.8 s and id 10 every 0.9 s.
	/// </summary>
	[Theory]
	[InlineData(0, 0.7f)]
	[InlineData(3, 0.7f)]
	[InlineData(4, 0.8f)]
	[InlineData(10, 0.9f)]
	public void MultiLanCarSendsOnTheIntervalOfItsUniqueId(int id, float interval)
	{
		Harness.Start();
		BluetoothPlugin.ConnectionEstablished("Me");
		Bt.IsRaceStartted = true;
		GameObject car = new GameObject("Player1");
		car.AddComponent<Rigidbody>();
		car.AddComponent<CarUniqueID>().uniqueID = id;
		car.AddComponent<MultiLanCar>();
		// first and second hold the simulated times of the first two sends; -1 marks one not yet
		// seen.
		float t = 0, first = -1, second = -1;
		// At most 300 frames of 0.01 s (three seconds), stopping early once two sends are seen.
		for (int i = 0; i < 300 && second < 0; i++)
		{
			int before = BluetoothPlugin.Outgoing.Count;
			EngineHost.Frame(0.01f);
			t += 0.01f;
			if (BluetoothPlugin.Outgoing.Count > before) { if (first < 0) first = t; else second = t; }
		}
		// Sends are seen only at 0.01 s frame steps, so the gap is checked to within 0.015 s, a
		// frame and a half.
		Assert.InRange(second - first, interval - 0.015f, interval + 0.015f);
		// A car at the origin, with no rotation or velocity, sends zero position, identity
		// rotation and zero vectors.
		Assert.StartsWith("6:0,0,0\\0,0,0,1\\0,0,0\\0,0,0", BluetoothPlugin.Outgoing[0]);
	}

	[Fact]
	public void VectorAndQuaternionTextRoundTrip()
	{
		Harness.Start();
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");	// a device whose decimal separator is a comma
		try
		{
			Vector3 v = new Vector3(1.5f, -2.25f, 1234.125f);
			Quaternion q = Quaternion.Euler(10f, 200f, -30f);
			// The text uses dots even under a comma-decimal culture, which keeps the comma free as
			// the component separator. 1.5, -2.25 and 1234.125 are exact in float, so the round
			// trip compares equal.
			Assert.Equal("1.5,-2.25,1234.125", Bt.GetStringFromVector(v));
			Assert.Equal(v, Bt.GetVectorFromString(Bt.GetStringFromVector(v)));
			Quaternion back = Bt.GetQuaternionFromString(Bt.GetStringFromQuaternion(q));
			// Every quaternion component must come back exactly from its text form.
			Assert.Equal(new Vector4(q.x, q.y, q.z, q.w), new Vector4(back.x, back.y, back.z, back.w));
		}
		finally
		{
			// The culture applies to the whole thread, so it is put back in finally for the tests
			// that follow.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
