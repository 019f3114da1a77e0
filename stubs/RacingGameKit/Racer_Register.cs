// Stands in for RacingGameKit's per-car racer registration (race manager link and standing).
using UnityEngine;

namespace RacingGameKit
{
	public class Racer_Register : MonoBehaviour
	{
		public int RacerStanding = 1;
		public Racer_Detail RacerDetail;
		Race_Manager raceManager;

		/// <summary>Found on "_RaceManager" when first asked for, so a car built before the race object is active still links.</summary>
		public Race_Manager RaceManager
		{
			get {
				if (raceManager == null && enabled) {
					GameObject go = GameObject.Find("_RaceManager");
					if (go) raceManager = go.GetComponent<Race_Manager>();
				}
				return raceManager;
			}
			set { raceManager = value; }
		}

		void Update()
		{
			Race_Manager manager = RaceManager;
			if (manager == null) return;
			if (RacerDetail == null) RacerDetail = manager.Register(transform, CompareTag("Car"));
			RacerStanding = manager.GetStanding(RacerDetail);
		}
	}

	public class Race_Camera : MonoBehaviour
	{
		public bool camWillChange;
		public int CurrentView;     // 0 chase, 1 cockpit; the HUD's camera button flips it

		void Update()
		{
			if (!camWillChange) return;
			camWillChange = false;
			CurrentView = 1 - CurrentView;
		}
	}
}
