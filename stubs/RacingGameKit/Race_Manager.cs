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
		public float RacerDistance;      // distance driven since the start; orders the standings
		public Transform RacerTransform;
		internal Vector3 lastPosition;
	}

	public class Race_Manager : MonoBehaviour
	{
		const float CountStep = 0.5f;   // each number of 3-2-1-GO lasts two counts

		public RaceTypeEnum RaceType = RaceTypeEnum.Circuit;
		public int RaceLaps = 1;
		public int RaceActiveLap = 1;
		public int RacePlayers;
		public GameObject StartPoint;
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
			detail.lastPosition = racer.position;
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
			foreach (Racer_Detail d in RegisteredRacers) {
				if (!d.RacerTransform || d.RacerFinished) continue;
				d.RacerDistance += (d.RacerTransform.position - d.lastPosition).magnitude;
				d.lastPosition = d.RacerTransform.position;
			}
		}

		void BeginRace()
		{
			IsRaceStarted = true;
			isCounting = false;
			foreach (Racer_Detail d in RegisteredRacers)
				if (d.RacerTransform) d.lastPosition = d.RacerTransform.position;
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

		/// <summary>1 plus the number of racers that have driven farther.</summary>
		public int GetStanding(Racer_Detail detail)
		{
			int standing = 1;
			foreach (Racer_Detail d in RegisteredRacers)
				if (d != detail && d.RacerDistance > detail.RacerDistance) standing++;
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
