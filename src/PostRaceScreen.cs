using UnityEngine;
using RacingGameKit;
public class PostRaceScreen : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Throws if no Race_Manager is on this object; otherwise it checks every frame and loads
		// the menu once the race has finished.
		if(gameObject.GetComponent<Race_Manager>().IsRaceFinished){
			Application.LoadLevel("PrimaryUI");	
		}
	}
}
