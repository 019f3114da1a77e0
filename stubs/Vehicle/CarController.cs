// Stands in for the vehicle physics package's car controller: an arcade model turning the inputs into rigidbody motion.
using UnityEngine;

public abstract class CarController : MonoBehaviour
{
	public float acceleration = 10f;        // m/s² at full throttle
	public float coastDeceleration = 3f;    // m/s² with the throttle released
	public float brakeDeceleration = 25f;   // m/s² at full brake; the handbrake stops half as hard again
	public float topSpeed = 60f;            // m/s
	public float steerRate = 90f;           // degrees per second at full lock, from 10 m/s up
	public float nitroFactor = 1.5f;        // acceleration and top speed while nitro burns

	public float throttle, brake, steering, handbrake, clutch;
	public bool startEngine;
	public int targetGear;
	public float nitroTimeLeft;

	protected Drivetrain drivetrain;
	protected Rigidbody body;
	bool handbrakeRequested;

	protected virtual void Start()
	{
		drivetrain = GetComponent<Drivetrain>();
		if (drivetrain == null) drivetrain = gameObject.AddComponent<Drivetrain>();
		body = GetComponent<Rigidbody>();
		// The arcade model keeps the car on its plane; there is no ground to stop a fall.
		if (body) body.useGravity = false;
	}

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);

	protected virtual void FixedUpdate()
	{
		GetInput(out throttle, out brake, out steering, out handbrake, out clutch, out startEngine, out targetGear);
		if (handbrakeRequested) { handbrake = 1f; handbrakeRequested = false; }
		// A registered racer waits for the countdown to end.
		RacingGameKit.Racer_Register register = GetComponent<RacingGameKit.Racer_Register>();
		if (register && register.enabled && register.RaceManager && !register.RaceManager.IsRaceStarted) {
			throttle = 0f;
			brake = 1f;
		}
		if (!body) return;

		float dt = Time.fixedDeltaTime;
		float boost = nitroTimeLeft > 0f ? nitroFactor : 1f;
		nitroTimeLeft = Mathf.Max(0f, nitroTimeLeft - dt);
		Vector3 forward = transform.forward;
		float speed = Vector3.Dot(body.velocity, forward);
		speed += Mathf.Clamp01(throttle) * acceleration * boost * dt - (1f - Mathf.Clamp01(throttle)) * coastDeceleration * dt;
		speed -= (Mathf.Clamp01(brake) + 1.5f * Mathf.Clamp01(handbrake)) * brakeDeceleration * dt;
		speed = Mathf.Clamp(speed, 0f, topSpeed * boost);
		body.velocity = forward * speed;
		transform.Rotate(0f, Mathf.Clamp(steering, -1f, 1f) * steerRate * Mathf.Clamp01(speed / 10f) * dt, 0f);

		drivetrain.velo = speed;
		drivetrain.gear = speed < 0.1f ? 0 : 1 + Mathf.Min(5, (int)(speed / 12f));
	}

	/// <summary>Full handbrake on the next physics step.</summary>
	public void ApplyHandbrake()
	{
		handbrakeRequested = true;
	}

	protected void StartNitro(float seconds)
	{
		nitroTimeLeft = seconds;
	}

	/// <summary>Puts the car, stopped, on the nearest waypoint facing along the track (upright in place if there is none).</summary>
	public void RespawnCarOnTrack()
	{
		Transform best = null;
		foreach (CWayPoint point in FindObjectsOfType<CWayPoint>()) {
			if (best == null || (point.transform.position - transform.position).sqrMagnitude < (best.position - transform.position).sqrMagnitude)
				best = point.transform;
		}
		if (best != null) {
			transform.position = best.position + Vector3.up * 0.5f;
			transform.rotation = best.rotation;
		} else {
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		}
		if (body) {
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
	}
}
