using UnityEngine;

public class RotateCamera : MonoBehaviour {

	public float camRotation;

	void LateUpdate () {
		
		camRotation = Mathf.Clamp(Input.acceleration.x, -1, 1);
		// Adds the tilt straight to the quaternion's raw z component without normalizing it, which
		// is not an angle in degrees.
		transform.rotation = new Quaternion (transform.rotation.x,transform.rotation.y, transform.rotation.z + camRotation * 30 ,transform.rotation.w);

	}
}
