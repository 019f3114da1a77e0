// Stands in for the vehicle physics package's mobile car controller: tilt steering, touch to brake, Escape pauses.
using UnityEngine;

public class MobileCarController : CarController
{
	bool gamePaused;

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		brakeInput = Input.touchCount > 0 ? 1f : 0f;
		throttleInput = 1f - brakeInput;
		steerInput = Mathf.Clamp(Input.acceleration.x * 2f, -1f, 1f);
		handbrakeInput = 0f;
		clutchInput = 0f;
		startEngineInput = true;
		targetGear = drivetrain.gear;
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !gamePaused) {
			gamePaused = true;
			Time.timeScale = 0f;
		}
	}

	public bool IsGamePaused()
	{
		return gamePaused;
	}

	public void UnPauseGame()
	{
		gamePaused = false;
		Time.timeScale = 1f;
	}
}
