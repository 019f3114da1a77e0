using UnityEngine;

/// <summary>
/// Touch and tilt driving with no throttle button: the car accelerates on its own, tilting the device
/// steers, and the HUD's brake and handbrake touches stop it. Five nitros a race.
/// </summary>
public class NoBtnMobileCarController : CarController
{
	public const int MAX_NOS_COUNT = 5;
	static float tiltSensitivity;

	[HideInInspector]
	public bool brakeApplied;
	[HideInInspector]
	public bool handBrakeApplied;
	/// <summary>
	/// Nitros burnt so far; a nitro counts once it has burnt out.
	/// </summary>
	[HideInInspector]
	public int nosCount;
	public int nosTime = 5;

	protected override void Start()
	{
		base.Start();
		OnTiltSensitivityChanged();
	}

	public static void OnTiltSensitivityChanged()
	{
		tiltSensitivity = PreferenceManager.TiltSensitivity;
	}

	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		brakeInput = brakeApplied ? 1f : 0f;
		handbrakeInput = handBrakeApplied ? 1f : 0f;
		throttleInput = (brakeApplied || handBrakeApplied) ? 0f : 1f;
		steerInput = Mathf.Clamp(Input.acceleration.x * tiltSensitivity, -1f, 1f);
		clutchInput = 0f;
		startEngineInput = true;
		targetGear = drivetrain.gear;
	}

	protected override void FixedUpdate()
	{
		bool nosBurning = nitroTimeLeft > 0f;
		base.FixedUpdate();
		if (nosBurning && nitroTimeLeft <= 0f && nosCount < MAX_NOS_COUNT)
			nosCount++;
	}

	/// <summary>
	/// A press while a nitro still burns is ignored.
	/// </summary>
	public void ApplyNitro()
	{
		if (nitroTimeLeft <= 0f)
			StartNitro(nosTime);
	}

	/// <summary>
	/// Whole seconds of nitro left, 0 to 5.
	/// </summary>
	public int GetNosTime()
	{
		return Mathf.Clamp(Mathf.CeilToInt(nitroTimeLeft), 0, 5);
	}

	/// <summary>
	/// Holds the handbrake on until the HUD sets it again (in the garage nothing does, so the car stays put).
	/// </summary>
	public new void ApplyHandbrake()
	{
		handBrakeApplied = true;
	}

	public bool IsGamePaused()
	{
		return Time.timeScale == 0f;
	}

	public void UnPauseGame()
	{
		Time.timeScale = PreferenceManager.defaultTimeScale;
	}
}
