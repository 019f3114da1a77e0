using UnityEngine;

public class RotateCamera : MonoBehaviour {

	public float camRotation;

	void LateUpdate () {
		
		camRotation = Mathf.Clamp(Input.acceleration.x, -1, 1);
		// Rolls the camera by up to 30 degrees either way with the tilt, keeping its pitch and yaw.
		transform.rotation = Quaternion.Euler (transform.eulerAngles.x, transform.eulerAngles.y, camRotation * 30);

	}
}
