/*
 * On start, switches on the Race1 object's start point, waypoints, spawn points and race manager,
 * plus its finish point when present.
 */
using UnityEngine;

public class RaceCoordinator : MonoBehaviour {
	private GameObject m_goRaceToActivate;
	private string m_sRaceName;
	// Use this for initialization
	void Awake(){
		m_goRaceToActivate = GameObject.Find ("Race1");
	}

	 void Start () {
			// A race without a _FinishPoint child is allowed; the other four children must exist.
			if (m_goRaceToActivate.transform.FindChild("_FinishPoint")){
				m_goRaceToActivate.transform.FindChild("_FinishPoint").gameObject.SetActive(true);
			}
			m_goRaceToActivate.transform.FindChild("_StartPoint").gameObject.SetActive(true);
			m_goRaceToActivate.transform.FindChild("_WayPoints").gameObject.SetActive(true);
			m_goRaceToActivate.transform.FindChild("_SpawnPoints").gameObject.SetActive(true);
			m_goRaceToActivate.transform.FindChild("_RaceManager").gameObject.SetActive(true);
	}
	
}
