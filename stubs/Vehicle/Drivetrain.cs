// Stands in for the vehicle physics package's drivetrain, axles and car dynamics: the values the scripts read.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
	public float velo;                          // forward speed in m/s, set by CarController
	public int gear;
	public bool isNOSActivatedInTheCar = true;
}

public class CarDynamics : MonoBehaviour
{
	public float airDensity = 1.2f;
}

public class Wheel : MonoBehaviour
{
}

[System.Serializable]
public class Axle
{
	public Wheel leftWheel;
	public Wheel rightWheel;
}

public class Axles : MonoBehaviour
{
	public Axle frontAxle = new Axle();

	/// <summary>Unset front wheels come from the first two child Wheels, or new wheel children at the car's front corners.</summary>
	void Awake()
	{
		if (frontAxle == null) frontAxle = new Axle();
		if (frontAxle.leftWheel && frontAxle.rightWheel) return;
		Wheel[] wheels = GetComponentsInChildren<Wheel>();
		frontAxle.leftWheel = wheels.Length > 0 ? wheels[0] : NewWheel("WheelFL", -0.8f);
		frontAxle.rightWheel = wheels.Length > 1 ? wheels[1] : NewWheel("WheelFR", 0.8f);
	}

	Wheel NewWheel(string wheelName, float x)
	{
		GameObject go = new GameObject(wheelName);
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(x, 0f, 1.3f);
		return go.AddComponent<Wheel>();
	}
}
