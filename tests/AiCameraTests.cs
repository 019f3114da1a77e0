// Race AI, race cameras and car effects, run through the example's race scene Track_1; the swipe and tilt cameras through CameraTest.
using System.Collections.Generic;
using System.Reflection;
using RacingGameKit;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a scene through Harness, then drives it with EngineHost frames or timed runs.
/// It checks positions, AI inputs or component states, and several tests end by asserting that
/// EngineHost recorded no exceptions.
/// </summary>
public class AiCameraTests
{
	static AICarController Ai(string path) { return Harness.Find(path).GetComponent<AICarController>(); }

	/// <summary>The race scene alone, after the garage that holds the persistent managers: no HUD hands over the cameras.</summary>
	static void Track()
	{
		Harness.Start("Garage");
		EngineHost.LoadScene("Track_1");
	}

	/// <summary>
	/// Reading the field by reflection needs it to be declared on the object's own runtime type,
	/// because GetField with NonPublic does not return private fields of base classes. The (float)
	/// cast then unboxes, so the field must be exactly a float.
	/// </summary>
	static float Private(object o, string field)
	{
		return (float)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>
	/// The check is on distance, not per axis, and it is strict. With the default 0.01, an error of
	/// 0.005 on one axis passes, but an error of exactly 0.01 fails.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void AiCarsStartOnTheGridThenLapTheWaypoints()
	{
		Track();
		// The two AI cars start on grid slots 10 units apart in z, and the start waypoint faces +Z
		// with its vector to the next node equal to (0,0,-60).
		Near(new Vector3(3, 0, -10), Harness.Find("AICar1").transform.position);
		Near(new Vector3(6, 0, -20), Harness.Find("AICar2").transform.position);
		CWayPoint start = Harness.Find("WP0").GetComponent<CWayPoint>();
		Near(Vector3.forward, start.transform.forward);
		Near(new Vector3(0, 0, -60), start.m_vVectorToNextNode);

		AICarController ai = Ai("AICar1");
		Race_Manager race = Harness.Find("_RaceManager").GetComponent<Race_Manager>();
		while (!race.IsRaceStarted) EngineHost.Frame();
		// Standing still at the go is no crash: each car drives off from its grid slot.
		EngineHost.Run(0.5f);
		// The first car's slot (3,0,-10) is 1 unit from (3,0,-9), outside the 0.5 tolerance, so it
		// must have moved. The second car's slot is exactly 0.5 away, which the strict check also
		// rejects.
		Near(new Vector3(3, 0, -9), ai.transform.position, 0.5f);
		Near(new Vector3(6, 0, -19.5f), Harness.Find("AICar2").transform.position, 0.5f);

		// Each distinct node is recorded in order, starting with the current one, and up to 600
		// frames may pass while seven entries are collected.
		var seen = new List<int> { ai.m_iCurrentNode };
		for (int i = 0; i < 600 && seen.Count < 7; i++)
		{
			EngineHost.Frame();
			if (ai.m_iCurrentNode != seen[seen.Count - 1]) seen.Add(ai.m_iCurrentNode);
		}
		Assert.True(seen.Count == 7, "nodes " + string.Join(",", seen));
		// GetRange(index, 6) on seven entries only works if node 1 is the first or second entry.
		// The sequence 1,2,3,4,0,1 shows the five-node loop wrapping from 4 back to 0.
		Assert.Equal(new[] { 1, 2, 3, 4, 0, 1 }, seen.GetRange(seen.IndexOf(1), 6));
		// Stopped dead once moving, it is crashed and goes back to the last waypoint it passed (up to 30 behind it).
		ai.GetComponent<Rigidbody>().velocity = -5 * ai.transform.forward;
		EngineHost.Frame(0.02f);
		Vector3 p = ai.transform.position, wp = Harness.Find("WP" + ai.GetLastTraversedNode()).transform.position;
		// x must match the waypoint exactly, and z may lie up to 30 behind it. For a waypoint at z
		// = 0, p.z must fall between -30 and 0.
		Assert.True(p.x == wp.x && p.z <= wp.z && p.z >= wp.z - 30, "reset at " + p);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// After one second in the loading scene, the start-line camera and its listener hold the view
	/// and the race has not started. Four seconds later the race is on, and only the game camera's
	/// listener is enabled.
	/// </summary>
	[Fact]
	public void RaceRunsAgainstTheAiFromTheStartCinematicToTheGameCamera()
	{
		Harness.Start("Garage");
		EngineHost.LoadScene("LoadingScene");
		EngineHost.Run(1f);
		Race_Manager race = Harness.Find("_RaceManager").GetComponent<Race_Manager>();
		GameObject start = Harness.Find("StartLineCam"), game = Harness.Find("_GameCamera");
		Assert.False(race.IsRaceStarted);
		Assert.True(start.GetComponent<Camera>().enabled && start.GetComponent<StartPointCinematicCam>().enabled);
		Assert.True(start.GetComponent<AudioListener>().enabled);
		Assert.False(game.GetComponent<AudioListener>().enabled);

		EngineHost.Run(4f);
		Assert.True(race.IsRaceStarted);
		Assert.False(start.GetComponent<Camera>().enabled || start.GetComponent<AudioListener>().enabled);
		Assert.True(game.GetComponent<AudioListener>().enabled);
		Assert.Equal("/3", Harness.Label("GameSceneHUD/Camera/Stats/TotalRacers"));
		Assert.Equal("1", Harness.Label("GameSceneHUD/Camera/Stats/Standing"));
		// The player drives straight on while the AI cars follow the waypoint loop and pass more of it.
		EngineHost.Run(10f);
		// After ten more seconds, the first AI car's current node is 4 and the player has dropped
		// from first to third of three racers.
		Assert.Equal(4, Ai("AICar1").m_iCurrentNode);
		Assert.Equal("3", Harness.Label("GameSceneHUD/Camera/Stats/Standing"));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// WP1 is placed at (x,0,z) in front of a car at the origin facing +Z, and one
	/// TraverseToWayPoint call sets the inputs. The diagonals at 7, 12 and 20 give brakes of 0.1,
	/// 0.2 and 0.25 with no throttle. The diagonal at 10 gives neither input, and the nearly
	/// straight (3,0,30) gives a throttle of 0.8955 with no brake.
	/// </summary>
	[Theory]
	[InlineData(7f, 7f, 0.1f, 0f)]
	[InlineData(12f, 12f, 0.2f, 0f)]
	[InlineData(20f, 20f, 0.25f, 0f)]
	[InlineData(10f, 10f, 0f, 0f)]
	[InlineData(3f, 30f, 0f, 0.8955f)]
	public void AiBrakesInBandsAndLiftsOffWhenTurning(float x, float z, float brake, float throttle)
	{
		Track();
		AICarController ai = Ai("AICar1");
		ai.transform.position = Vector3.zero;
		ai.transform.rotation = Quaternion.identity;
		ai.m_iCurrentNode = 1;
		Harness.Find("WP1").transform.position = new Vector3(x, 0, z);
		ai.TraverseToWayPoint();
		// The precision argument rounds both values to that many decimal places before comparing
		// them, so the throttle needs to match 0.8955 only to three places.
		Assert.Equal(brake, Private(ai, "m_fBrakeInput"), 4);
		Assert.Equal(throttle, Private(ai, "m_fThrottleInput"), 3);
	}

	/// <summary>
	/// Node numbers wrap both ways on the five-node loop. From node 0 the last node is 4, and from
	/// node 4 the next node is 0.
	/// </summary>
	[Theory]
	[InlineData(0, 4, 1)]
	[InlineData(3, 2, 4)]
	[InlineData(4, 3, 0)]
	public void LastAndNextNodesWrapAroundTheLoop(int current, int last, int next)
	{
		Track();
		AICarController ai = Ai("AICar1");
		ai.m_iCurrentNode = current;
		Assert.Equal(last, ai.GetLastTraversedNode());
		Assert.Equal(next, ai.GetNextNodeToBeTraversed());
	}

	[Fact]
	public void CameraSwitchTurnsOnOneCameraAndListener()
	{
		Track();
		InGameCameraManager manager = InGameCameraManager.instance;
		string[] names = { "StartLineCam", "FinishLineCam", "_GameCamera" };
		ECinematicCam[] cams = { ECinematicCam.StartLineCamere, ECinematicCam.FinishLineCamera, ECinematicCam.GameCamera };
		for (int i = 0; i < 3; i++)
		{
			manager.SetCamera(cams[i]);
			EngineHost.Frame();
			// For each chosen camera, only its AudioListener may be enabled. Camera.enabled is
			// checked only for the two cinematic cameras, since j < 2 skips the game camera.
			for (int j = 0; j < 3; j++)
			{
				GameObject cam = Harness.Find(names[j]);
				Assert.Equal(i == j, cam.GetComponent<AudioListener>().enabled);
				if (j < 2) Assert.Equal(i == j, cam.GetComponent<Camera>().enabled);
			}
			// After each switch, the ProFlareBatch on _GameCamera must hold the selected Camera.
			Assert.Same(Harness.Find(names[i]).GetComponent<Camera>(), Harness.Find("_GameCamera").GetComponent<ProFlareBatch>().GameCamera);
		}
	}

	[Fact]
	public void StartCinematicFadesInMovesAndStops()
	{
		Track();
		Transform cam = Harness.Find("StartLineCam").transform;
		CameraFade fade = Harness.Find("Fade").GetComponent<CameraFade>();
		EngineHost.Frame();
		// The overlay is fully opaque after the first frame and is only partly faded 1.5 seconds
		// later.
		Assert.Equal(1f, fade.currentScreenOverlayColor.a);
		EngineHost.Run(1.5f);
		Assert.InRange(fade.currentScreenOverlayColor.a, 0.5f, 0.99f);
		Vector3 before = cam.position;
		EngineHost.Run(0.5f);
		// Assert.Equal and NotEqual on Vector3 go through its Equals override, which compares
		// exactly, not with the == tolerance.
		Assert.NotEqual(before, cam.position);
		EngineHost.Run(5f);
		before = cam.position;
		EngineHost.Run(2f);
		// By seven seconds the cinematic has stopped, so the camera must not move at all over the
		// next two seconds.
		Assert.Equal(before, cam.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FinishCinematicFliesByThenChaseNarrowsTo50()
	{
		Track();
		Harness.Find("_RaceManager").GetComponent<Race_Manager>().isCounting = false;   // the car waits on the grid
		GameObject go = Harness.Find("FinishLineCam");
		Camera cam = go.GetComponent<Camera>();
		InGameCameraManager.instance.SetCamera(ECinematicCam.FinishLineCamera);
		go.GetComponent<LookAtTargetCam>().Init(Harness.Find("FinishCamPos"));
		EngineHost.Frame();
		// After one frame, the camera sits at (20,10,60) on the path it was given through Init.
		Near(new Vector3(20, 10, 60), go.transform.position);
		// Run times add up: at 8.9 s the camera's x is between 46 and 50 with the view still at 60
		// degrees. At 11.9 s the view is narrowing, and by 15.9 s it reaches 50 with the camera at
		// (-3,3.5,-3) from the car.
		EngineHost.Run(8.9f);
		Assert.InRange(go.transform.position.x, 46f, 50f);
		Assert.Equal(60f, cam.fieldOfView);
		EngineHost.Run(3f);
		Assert.InRange(cam.fieldOfView, 53f, 59f);
		EngineHost.Run(4f);
		Assert.InRange(cam.fieldOfView, 49.9f, 50f);
		Near(new Vector3(-3, 3.5f, -3), go.transform.position);
	}

	[Theory]
	[InlineData(370f, 10f)]
	[InlineData(-370f, -10f)]
	[InlineData(50f, 40f)]
	public void ClampAngleWrapsOnceThenClamps(float angle, float expected)
	{
		// The angle is wrapped by 360 once, then clamped to [-10,40]. So 370 becomes 10, -370
		// becomes -10, and 50 is clamped to 40.
		Assert.Equal(expected, OnSwipeCamRotate.ClampAngle(angle, -10f, 40f), 4);
	}

	// The swipe orbit pulls in only while the wall blocks it; the tilt rolls the camera by up to 30 degrees.
	[Fact]
	public void SwipeCamPullsInWhileBlockedAndTiltRollsTheCamera()
	{
		Harness.Start("CameraTest");
		Transform cam = Harness.Find("SwipeCam").transform, target = Harness.Find("Car").transform;
		// Each of the three frames adds one horizontal swipe touch. The first two must keep the
		// camera about 2.5 from the car. Before the third, the Wall is moved to (0,1,-70), and the
		// distance must then be 5.
		for (int i = 0; i < 3; i++)
		{
			if (i == 2) Harness.Find("Wall").transform.position = new Vector3(0, 1, -70);
			EngineHost.Touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(5, 0) });
			EngineHost.Frame();
			Assert.InRange(Vector3.Distance(target.position, cam.position), i < 2 ? 2.4f : 4.99f, i < 2 ? 2.6f : 5.01f);
		}
		EngineHost.Acceleration = new Vector3(0.5f, 0, 0);
		EngineHost.Run(0.2f);
		// A sideways tilt of 0.5 must give a 15-degree roll after 0.2 seconds.
		Assert.Equal(15f, Harness.Find("TiltCam").transform.eulerAngles.z, 2);
	}

	[Fact]
	public void DragPushesAgainstThePlayerCar()
	{
		Track();
		GameObject car = Harness.Find("Player1");
		car.GetComponent<NoBtnMobileCarController>().enabled = false;   // the drag alone
		Rigidbody body = car.GetComponent<Rigidbody>();
		body.velocity = new Vector3(0, 0, 20);
		// v is read before the frame, so both expected values use the pre-step speed.
		float v = body.velocity.z;
		EngineHost.Frame(0.02f);
		float force = car.GetComponent<AerodynamicResistance>().dragForce;
		// At v = 20 the expected drag is 0.5 × 0.3 × 1.858 × 1.2 × 400 = 133.776. Here 1.2 is the
		// same value as CarDynamics.airDensity's default.
		Assert.Equal(0.5f * 0.3f * 1.858f * 1.2f * v * v, force, 2);
		// One 0.02-second frame removes force / 1000 × 0.02 from the speed, so 20 becomes about
		// 19.99732.
		Assert.Equal(v - force / 1000f * 0.02f, body.velocity.z, 4);
	}

	[Theory]
	[InlineData("AI")]
	[InlineData("AICar")]
	public void CarTaggedAiGetsNoDrag(string tag)
	{
		Harness.Start();
		GameObject car = new GameObject("Rival");
		car.tag = tag;
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(0, 0, 30);
		car.AddComponent<CarDynamics>();
		AerodynamicResistance drag = car.AddComponent<AerodynamicResistance>();
		EngineHost.Run(0.5f);
		// With either tag, the component must end up disabled and the speed must stay exactly 30
		// after half a second.
		Assert.False(drag.enabled);
		Assert.Equal(30f, body.velocity.z);
	}

	[Fact]
	public void SparkEmitsAtContactOnlyWhileRaceRuns()
	{
		Track();
		ParticleEmitter left = Harness.Find("WheelFL/Spark(Clone)").GetComponent<ParticleEmitter>();
		ParticleEmitter right = Harness.Find("WheelFR/Spark(Clone)").GetComponent<ParticleEmitter>();
		GameObject wheel = Harness.Find("WheelFL"), rail = Harness.Find("Rail");
		// Emission needs both a started race and a staying contact, and it happens only on the
		// spark under the touched wheel.
		Assert.False(left.emit);
		EngineHost.Collide(wheel, rail, "OnCollisionStay");
		Assert.False(left.emit);   // countdown still running

		EngineHost.Run(4.6f);
		Assert.True(Harness.Find("_RaceManager").GetComponent<Race_Manager>().IsRaceStarted);
		EngineHost.Collide(wheel, rail, "OnCollisionStay");
		Assert.True(left.emit);
		Assert.False(right.emit);
		// While the contact lasts, the left spark is moved to the rail's position, and the exit
		// message turns it off again.
		Near(rail.transform.position, left.transform.position);
		EngineHost.Collide(wheel, rail, "OnCollisionExit");
		Assert.False(left.emit);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PropHidesAfterItsTimeOnceACarHitsIt()
	{
		Track();
		GameObject prop = Harness.Find("Prop");
		EngineHost.Collide(prop, Harness.Find("Rail"), "OnCollisionEnter");
		EngineHost.Run(6f);
		// Hitting the rail starts nothing. After a hit by Player1, the prop is still active at 4.9
		// seconds and is gone by 5.1 seconds, so the hide delay lies between those times.
		Assert.True(prop.activeSelf);   // an untagged object starts no timer
		EngineHost.Collide(prop, Harness.Find("Player1"), "OnCollisionEnter");
		EngineHost.Run(4.9f);
		Assert.True(prop.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(prop.activeSelf);
	}
}
