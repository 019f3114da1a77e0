// Stands in for the vehicle physics package's keyboard/axis car controller, with the game's nitro.
using UnityEngine;

public class AxisCarController : CarController
{
	public int nosCounter;
	public int nosTime = 3;     // seconds one nitro burns

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		float vertical = Input.GetAxis("Vertical");
		throttleInput = Mathf.Max(0f, vertical);
		brakeInput = Mathf.Max(0f, -vertical);
		steerInput = Input.GetAxis("Horizontal");
		handbrakeInput = 0f;
		clutchInput = 0f;
		startEngineInput = true;
		targetGear = drivetrain.gear;
	}

	public void ApplyNitro()
	{
		nosCounter++;
		StartNitro(GetNosTime());
	}

	public int GetNosTime()
	{
		return nosTime;
	}
}
