using UnityEngine;

/// <summary>
/// Used to calculate aerodynamic resistance to car player and apply forces
/// </summary>
public class AerodynamicResistance : MonoBehaviour {

    public float Cx = 0.3f;
    public float Area = 1.858f;
    public float dragForce;

    private Rigidbody body;
	private CarDynamics cardynamics;

    /// <summary>
    /// Drag applies only to cars that are not tagged as AI.
    /// </summary>
    private void Awake() 
	{
		//Some tweak done for AI car based on the tags assignment
		if(this.gameObject.tag.Equals("AICar") || gameObject.tag.Equals("AI"))
			this.enabled = false;
		else if (this.gameObject.tag.Equals("Car"))
			this.enabled = true;

	}

	/// <summary>
	/// Called on the frame when a script is enabled just before any of the Update methods is called the first time.
	/// </summary>
	void Start()
    {
        body = GetComponent<Rigidbody>();
		cardynamics = GetComponent<CarDynamics>(); 
		
		
		
    }

    /// <summary>
    /// This function is called every fixed frame-rate frame, if the MonoBehaviour is enabled.
    /// </summary>
    void FixedUpdate()
    {
		// Below this speed, a tiny velocity is never normalized.
		if (body.velocity.sqrMagnitude <= 0.001f)
		{
			dragForce = 0f;
		}
		else{
        // Force = ½·Cx·A·ρ·v². With airDensity 1.2 and v = 30, 0.5·0.3·1.858·1.2·900 is about 301.
        dragForce = 0.5f * Cx * Area * cardynamics.airDensity * body.velocity.sqrMagnitude;
		}
        // Pushes against the direction of motion.
        body.AddForce(-dragForce * body.velocity.normalized);

    }

}
