using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class OnSwipeCamRotate : MonoBehaviour {
public Transform target;
public float distance = 5.0f;
public float xSpeed = 120.0f;
public float ySpeed = 120.0f;

public float yMinLimit = -10f;
public float yMaxLimit = 40f;

public float distanceMin = .5f;
public float distanceMax = 15f;

private float x = 0.0f;
private float y = 0.0f;

Vector2 oldInputPosition;
Vector3 negDistance;
Vector3 position;
Vector3 velocity;
Quaternion rotation;
  
	// Use this for initialization
    void Start () {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
		// Make the rigid body not change rotation
   		if (rigidbody){
			rigidbody.freezeRotation = true;
		}
    }
     
    void LateUpdate () 
    {
		if(Input.touchCount == 1){
	    // Only one touch with fingerId 0 rotates, so a second finger stops the orbit.
	    if (target && Input.touches[0].phase == TouchPhase.Moved && Input.touches[0].fingerId == 0) //swipe the screen for camera position rotation
	    {
    	        // Horizontal speed scales with distance so the orbit feels the same when far away;
    	        // with defaults, 10 px at distance 5 gives 10*120/25*5*0.02 = 4.8 degrees.
    	        x += Input.touches[0].deltaPosition.x * xSpeed / 25f * distance * 0.02f;
    	        y -= Input.touches[0].deltaPosition.y * ySpeed / 100f;
            
        	    // Pitch is clamped to -10..40 degrees by default.
        	    y = ClampAngle(y, yMinLimit, yMaxLimit);
            
   	     	    rotation = Quaternion.Euler(y, x, 0);
    	       
    	        distance = Mathf.Clamp(distance, distanceMin, distanceMax);
    	        RaycastHit hit;
    	        float orbitDistance = distance;
		    if (Physics.Linecast(target.position, rotation * new Vector3(0.0f, 0.0f, -distance) + target.position, out hit)) 
			{
				// Pulls the camera in by the hit distance, for this frame only, when geometry blocks
				// the line from the target to its orbit point.
				orbitDistance -=hit.distance;
			}
	        negDistance = new Vector3(0.0f, 0.0f, -orbitDistance);
			position = rotation * negDistance + target.position;
            velocity =  Vector3.zero;
            transform.rotation = rotation;
    	    transform.position = position;
		}
	    }
    }
     
    public static float ClampAngle (float angle, float min, float max) 
    {
	    // A single wrap only brings the angle back into -360..360 before the clamp when it is off
	    // by less than one turn.
	    if (angle < -360F)
	        angle += 360F;
	    if (angle > 360F)
	        angle -= 360F;
	    return Mathf.Clamp (angle, min, max);
    }
}
