// Stands in for RacingGameKit's race manager: countdown, race clock, laps and the registered racers.
using System.Collections.Generic;
using UnityEngine;

namespace RacingGameKit
{
	public enum RaceTypeEnum { Circuit, TimeTrial }

	public class Racer_Detail
	{
		public bool IsPlayer;
		public bool RacerFinished;
		public bool RacerDestroyed;
		public int MultiplayerRacerID;
		public float RacerTotalTime;
		public Transform RacerTransform;
		internal int WaypointsPassed;   // along the race's waypoint loop, laps included; orders the standings
	}

	public class Race_Manager : MonoBehaviour
	{
		const float CountStep = 0.5f;   // each number of 3-2-1-GO lasts two counts

		public RaceTypeEnum RaceType = RaceTypeEnum.Circuit;
		public int RaceLaps = 1;
		public int RaceActiveLap = 1;
		public int RacePlayers;
		public GameObject StartPoint;
		public Transform Waypoints;     // the race's waypoint loop, its children in driving order
		public GameObject[] aiCars = new GameObject[0];
		public List<Racer_Detail> RegisteredRacers = new List<Racer_Detail>();
		public List<Racer_Detail> ListRacers { get { return RegisteredRacers; } }
		public int CurrentCount = 8;
		public float TimeTotal;
		public bool isCounting;
		public bool IsRaceReady;
		public bool IsCameraInitialized;
		public bool IsRaceStarted;
		public bool IsRaceFinished;
		float countTimer;

		void Start()
		{
			// AI cars wait on the grid, held still, until the race is on.
			foreach (GameObject ai in aiCars) {
				if (!ai) continue;
				Register(ai.transform, false);
				HoldAICar(ai, true);
			}
			// Online races count down once the players are ready (PhotonManager); other modes at once.
			if (GlobalManager.instance == null || GlobalManager.instance.m_eGameMode != EGameMode.OnlineMultiplayer)
				isCounting = true;
		}

		public void StartRace()
		{
			isCounting = true;
		}

		public Racer_Detail Register(Transform racer, bool isPlayer)
		{
			Racer_Detail detail = new Racer_Detail();
			detail.RacerTransform = racer;
			detail.IsPlayer = isPlayer;
			RegisteredRacers.Add(detail);
			if (RacePlayers < RegisteredRacers.Count) RacePlayers = RegisteredRacers.Count;
			return detail;
		}

		void Update()
		{
			if (IsRaceFinished) return;
			if (!IsRaceStarted) {
				if (!isCounting) return;
				countTimer += Time.deltaTime;
				while (countTimer >= CountStep && !IsRaceStarted) {
					countTimer -= CountStep;
					if (CurrentCount > 0) CurrentCount--;
					else BeginRace();
				}
				return;
			}
			TimeTotal += Time.deltaTime;
			foreach (Racer_Detail d in RegisteredRacers)
				for (int i = 0; d.RacerTransform && !d.RacerFinished && Waypoints && i < Waypoints.childCount && PassedNext(d); i++)
					d.WaypointsPassed++;
		}

		Transform NextWaypoint(Racer_Detail d) { return Waypoints.GetChild(d.WaypointsPassed % Waypoints.childCount); }

		/// <summary>A waypoint is passed once the racer is level with it or beyond, along the way that leads into it.</summary>
		bool PassedNext(Racer_Detail d)
		{
			int n = Waypoints.childCount, next = d.WaypointsPassed % n;
			Vector3 into = NextWaypoint(d).position - Waypoints.GetChild((next + n - 1) % n).position;
			return Vector3.Dot(d.RacerTransform.position - NextWaypoint(d).position, into) >= 0f;
		}

		float DistanceToNext(Racer_Detail d)
		{
			return Waypoints && Waypoints.childCount > 0 ? (NextWaypoint(d).position - d.RacerTransform.position).magnitude : 0f;
		}

		void BeginRace()
		{
			IsRaceStarted = true;
			isCounting = false;
			foreach (GameObject ai in aiCars)
				if (ai) HoldAICar(ai, false);
		}

		static void HoldAICar(GameObject ai, bool hold)
		{
			CarController controller = ai.GetComponent<CarController>();
			if (controller) controller.enabled = !hold;
			Rigidbody body = ai.GetComponent<Rigidbody>();
			if (body) body.isKinematic = hold;
		}

		/// <summary>1 plus the number of racers ahead: finished before this one (a finished racer, or a shorter time),
		/// else, both racing, more waypoints passed, or as many and nearer the next one.</summary>
		public int GetStanding(Racer_Detail detail)
		{
			int standing = 1;
			foreach (Racer_Detail d in RegisteredRacers)
				if (d != detail && (d.RacerFinished ? !detail.RacerFinished || d.RacerTotalTime < detail.RacerTotalTime
					: !detail.RacerFinished && d.RacerTransform && (d.WaypointsPassed > detail.WaypointsPassed
					|| d.WaypointsPassed == detail.WaypointsPassed && DistanceToNext(d) < DistanceToNext(detail)))) standing++;
			return standing;
		}

		/// <summary>Host call: the player crossed the line. After the last lap the race is finished.</summary>
		public void CompleteLap()
		{
			if (!IsRaceStarted || IsRaceFinished) return;
			if (RaceActiveLap < RaceLaps) { RaceActiveLap++; return; }
			IsRaceFinished = true;
			foreach (Racer_Detail d in RegisteredRacers) {
				if (!d.IsPlayer) continue;
				d.RacerFinished = true;
				d.RacerTotalTime = TimeTotal;
			}
		}

		public void InvokeShowErrorInConnectionDialog()
		{
			PhotonManager.SharedInstance.InvokeErrorInConnectionDialog();
		}
	}
}
