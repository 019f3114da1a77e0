/*
 * Draws a Start Race button. Pressing it sends the StartRace RPC to all clients through the server
 * and hides "StartButton". Each receiver then enables the RaceCoordinator that Awake found on
 * "RaceActivator".
 */
using UnityEngine;

public class StartBtn : Photon.MonoBehaviour {

	RaceCoordinator RaceActivator;
	HOFPauseMenu PauseMenu;

	void Awake()
	{
		RaceActivator = GameObject.Find("RaceActivator").GetComponent<RaceCoordinator>();
	}
	void OnGUI()
	{
		if(GUI.Button(new Rect(20,20,100,50),"Start Race"))
		{
			photonView.RPC("StartRace", PhotonTargets.AllViaServer);
			GameObject.Find("StartButton").SetActive(false);
		}
	}

	[RPC]
	void StartRace()
	{
		print("Start Race>>>>>>>>>>>>");
		RaceActivator.enabled = true;
	}
	
	void EnablePause()
	{
		PauseMenu.enabled=true;
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		
	}
}
