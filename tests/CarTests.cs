// The player's car built from its saved part string in the garage, its colours and vinyl decal, and the part cameras.
using UnityEngine;
using Xunit;

public class CarTests
{
	// 23 values: part IDs (rim 2, hood 2), then body, rim, window hex, plate, vinyl hex and vinyl type.
	static string Parts(string body, string vinylType) { return "2|1|1|1|1|2|1|1|1|1|1|1|1|1|1|1|1|" + body + "|000000|FFFFFF|1|0000FF|" + vinylType; }

	// The garage with this part string saved, once the car's body-part coroutine has run.
	static Car Garage(string parts)
	{
		Harness.Start();
		PreferenceManager.CarProperties = parts;
		EngineHost.LoadScene("Garage");
		EngineHost.Run(0.2f);
		return Harness.Find("PlayerCar").GetComponent<Car>();
	}

	static ProjectUV Projector(Car car) { return car.carBodyGroup.GetComponent<ProjectUV>(); }

	[Fact]
	public void BuildsTheSavedCar()
	{
		Car car = Garage(Parts("FF8000", "1"));

		Assert.StartsWith("Hood_2", car.currentHood.name);
		Assert.StartsWith("Rim_2", car.currentRim.name);
		Assert.Same(car.carBodyGroup.transform, car.currentHood.transform.parent);
		Assert.Equal(14, car.currentHood.layer);
		Assert.Same(car.currentRim.GetComponent<MeshFilter>().sharedMesh, car.rimRR.sharedMesh);
		Assert.Equal(new Color32(255, 128, 0, 255), (Color32)car.bodyMaterial.color);
		Assert.Equal(new Color32(0, 0, 0, 255), (Color32)car.rimMaterial.color);
		Assert.Equal(new Color32(255, 255, 255, 255), (Color32)car.windowMaterial.color);
		Assert.Equal(new Color32(0, 0, 255, 255), (Color32)car.bodyMaterial.GetColor("_DecalColor"));
		Assert.Equal("VinylF_1", car.bodyMaterial.GetTexture("_DecalTex").name);

		ProjectUV projector = Projector(car);
		Assert.Equal(1, projector.projectionCount);
		Assert.Equal("SideDecalCam", projector.lastCameraName);
		Assert.Contains(car.currentHood.GetComponent<MeshFilter>(), projector.projectedMeshes);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Customising eases the garage camera to the part's view and hides the stats; the back button returns it to the default view.
	[Fact]
	public void PartCameraEasesToThePartAndBack()
	{
		Garage(Parts("FF0000", "0"));
		Transform cam = Harness.Find("GarageCamera").transform;
		UIManager.instance.LoadCarCustomization();
		EngineHost.Frame();
		Assert.True(Harness.Shown("UIRoot/CarStats"));

		BodyPartCameraManager.instance.ChangeCameraView(EBodyPartCam.Rim);
		Assert.False(Harness.Shown("UIRoot/CarStats"));
		EngineHost.Run(5f);
		Assert.True(Vector3.Distance(cam.position, Harness.Find("CamPoints/Rim").transform.position) < 0.05f);

		Harness.Click("TopPanel/Back");
		Assert.Equal(EBodyPartCam.None, BodyPartCameraManager.instance.currentBodyPartCam);
		Assert.True(Harness.Shown("UIRoot/CarStats"));
		EngineHost.Run(5f);
		Assert.True(Vector3.Distance(cam.position, Harness.Find("CamPoints/Default").transform.position) < 0.05f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BadHexGivesGrey()
	{
		Car car = Garage(Parts("XYZXYZ", "0"));
		Assert.Equal((Color32)Color.gray, (Color32)car.bodyMaterial.color);
	}

	// Type 0 resolves to no vinyl part and projects nothing; 3 projects from the top; 5 is white and spherical.
	// CarDecalManager.UpdateDecals reapplies whichever projection was made last.
	[Theory]
	[InlineData(0, null, 0f, 0f)]
	[InlineData(3, "TopDecalCam", 0.5f, 1.5f)]
	[InlineData(5, "SideDecalCam", 1f, 2.5f)]
	public void VinylTypePicksColourAndProjection(int type, string camera, float size, float aspect)
	{
		Car car = Garage(Parts("FF0000", type.ToString()));
		ProjectUV projector = Projector(car);
		int once = camera == null ? 0 : 1;

		Assert.Equal(type == 5 ? new Color32(255, 255, 255, 255) : new Color32(0, 0, 255, 255), (Color32)car.bodyMaterial.GetColor("_DecalColor"));
		Assert.Equal(once, projector.projectionCount);
		if (type == 0)
			Assert.Equal(ECarParts.MAX, CarManager.instance.GetComponent<CarConfigurationManager>().GetAppliedVinyl(type));

		car.GetComponent<CarDecalManager>().UpdateDecals();
		Assert.Equal(2 * once, projector.projectionCount);
		Assert.Equal(camera, projector.lastCameraName);
		Assert.Equal(size, projector.lastOrthographicSize);
		Assert.Equal(aspect, projector.lastAspect);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GarageTriggerHandBrakesTheCarToAStopThenLetsGo()
	{
		GameObject car = Garage(Parts("FF8000", "1")).gameObject;
		Rigidbody body = car.GetComponent<Rigidbody>();
		body.velocity = car.transform.forward * 5f;
		EngineHost.Collide(car, Harness.Find("UIRoot/Camera"), "OnTriggerEnter");
		EngineHost.Run(0.4f);   // coasting alone would still be at about 3.8
		Assert.True(body.velocity.magnitude < 0.2f);
		EngineHost.Run(0.1f);
		Assert.Equal(0f, car.GetComponent<AxisCarController>().handbrake);
	}
}
