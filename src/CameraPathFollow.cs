/*
 * At start, sets the first iTween path's opening node to the camera's position, then plays the
 * iTween event named "one".
 */
using UnityEngine;

public class CameraPathFollow : MonoBehaviour
{
	private const float TIME = 1f;
	
	public iTweenPath[] paths;

	void Start () {
		MovePathStartPointToCamPos(paths[0]);
		FollwPath("one");
	}
	
	void FollwPath (string eventName){
		iTweenEvent.GetEvent(this.gameObject, eventName).Play();
	}
	
	void MovePathStartPointToCamPos(iTweenPath path){
		path.nodes[0] = transform.position;
	}
}
