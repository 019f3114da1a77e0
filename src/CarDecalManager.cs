/*
 * Projects the current vinyl onto the car body by aiming a ProjectUV component through one of two
 * decal cameras. Init must run first: it creates that component on carBodyGroup when combining is
 * non-destructive, or on the car otherwise, and Car.CombineMesh calls it before picking a
 * projector. The last projection type is remembered so UpdateDecals can repeat it, and in game
 * both cameras are destroyed after projecting.
 */
using UnityEngine;

public class CarDecalManager : MonoBehaviour
{
	SetProjectionType projectionType;
	public Camera topDecalCam;
	public Camera sideDecalCam;
	MeshRenderer carBody;
	ProjectUV projectUV;
	string appliedDecal;
	Texture2D loadedDecal;
	
	Car car;

	void Awake() {
		SetProjectionState(SetProjectionType.none);
	}

	public void SetProjectionState(SetProjectionType state) {
		projectionType = state;
	}

	public void Init() {
		car = gameObject.GetComponent<Car>();

		 topDecalCam.aspect = 1.5f;
		 sideDecalCam.aspect = 1.5f;
		
		if(car.nonDistructiveMeshCombine){
			projectUV = car.carBodyGroup.AddComponent<ProjectUV>();
		}else{
			projectUV = gameObject.AddComponent<ProjectUV>();
		}
	}

	/// <summary>
	/// The side and spherical views share sideDecalCam at orthographic size 1 but differ in aspect:
	/// 1.5 here covers 3 by 2 units, while 2.5 for spherical covers 5 by 2. The top view uses size
	/// 0.5.
	/// </summary>
	public void UpdateSideProjectors() {
		sideDecalCam.orthographicSize = 1f;
        sideDecalCam.aspect = 1.5f; 

		projectUV.camera_projection = sideDecalCam;
		projectUV.mapping = ProjectUV.mapping_list.mesh;

		// Layer 14 matches the layer Car gives to spawned parts.
		projectUV.layerFilter = 14;
		projectUV.Project();

		SetProjectionState(SetProjectionType.side);

		if(GlobalManager.instance.m_eGameState == EGameState.InGame) {
			Destroy(topDecalCam.gameObject);
			Destroy(sideDecalCam.gameObject);
		}
	}

	public void UpdateTopProjectors() {
		topDecalCam.orthographicSize = 0.5f;
		
		projectUV.camera_projection = topDecalCam;
		projectUV.mapping = ProjectUV.mapping_list.mesh;
		
		projectUV.layerFilter = 14;
		projectUV.Project();

		SetProjectionState(SetProjectionType.top);
		
		if(GlobalManager.instance.m_eGameState == EGameState.InGame) {
			Destroy(topDecalCam.gameObject);
			Destroy(sideDecalCam.gameObject);
		}
	}
	
	public void UpdateSphericalProjectors() {
		sideDecalCam.orthographicSize = 1f;

        sideDecalCam.aspect = 2.5f;

		projectUV.camera_projection = sideDecalCam;
		projectUV.mapping = ProjectUV.mapping_list.mesh;
		
		projectUV.layerFilter = 14;
		projectUV.Project();
		
		SetProjectionState(SetProjectionType.spherical);
		
		if(GlobalManager.instance.m_eGameState == EGameState.InGame) {
			Destroy(topDecalCam.gameObject);
			Destroy(sideDecalCam.gameObject);
		}
	}

	/// <summary>
	/// Repeats whichever projection ran last; none does nothing.
	/// </summary>
	public void UpdateDecals() {
		switch (projectionType) {
			case SetProjectionType.none:
				break;

			case SetProjectionType.side:
                UpdateSideProjectors();
                break;

			case SetProjectionType.top:
                UpdateTopProjectors();
                break;
            case SetProjectionType.spherical:
                UpdateSphericalProjectors();
                break;
		}
        if (GlobalManager.instance.m_eGameState == EGameState.InGame)
        {
			Destroy (topDecalCam.gameObject);
			Destroy (sideDecalCam.gameObject);
		}
	}
}
