/*
 * Deactivates an object a set number of seconds after a car first strikes it; the countdown uses
 * scaled frame time, so a time scale of zero halts it.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour {

	public bool isHit;
	public float timeForSelfDestruction = 20;
	
	void Start () {
		isHit = false;
	}
	
	void Update () {
		if(isHit){
		timeForSelfDestruction -= 1 * Time.deltaTime;
		}
		if(timeForSelfDestruction<=0){
			gameObject.SetActive(false);
		}
	}
	void OnCollisionEnter(Collision collision){
		if(collision.collider.transform.root.gameObject.tag == "Car" || collision.collider.transform.root.gameObject.tag == "AICar" || collision.collider.transform.root.gameObject.tag == "AI"){
			isHit = true;
		}
	}
}
