/*
 * Builds a customizable car from a list of part IDs. Awake sets up grouping objects and finds or
 * creates the CarManager object. In single-player mode, Start calls CreateCar, which runs
 * ReadCarProperties once: it gets the part list from CarProperties and spawns or recolors each
 * entry through SpawnCarPart. It then starts PrepareBodyParts, which gathers the Body meshes,
 * combines them after a short wait and has CombineMesh apply the vinyl through CarDecalManager. In
 * the Garage scene, racing components are disabled, meshes stay uncombined, and a trigger contact
 * holds the handbrake until the car nearly stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
	JSONReaderWriter jManager;
	
	GameObject instAsset;

	DecalUpdater[] decalUpdaters;

	[HideInInspector]
	public Transform carSpwanPos;
	MeshCombine combinedMesh;
	CarDecalManager carDecalManager;
	CarProperties property;
	GameObject carManagerObject;
	CarConfigurationManager carConfigurationManager;

	[HideInInspector]
	public GameObject currentRim;
	[HideInInspector]
	public GameObject currentRoofScoop;
	[HideInInspector]
	public GameObject currentSideSkirt;
	[HideInInspector]
	public GameObject currentSpoiler;
	[HideInInspector]
	public GameObject currentFrontBumper;
	[HideInInspector]
	public GameObject currentHood;
	[HideInInspector]
	public GameObject currentRearBumper;
	
    [HideInInspector]
    public bool nonDistructiveMeshCombine;
	[HideInInspector]
	public bool meshCombined;
	[HideInInspector]
	public bool carSetupCompleted;
	string[] cars;

	bool applyHandBrake;
	string carName;
	
	public string[] carProperties;
	
	AxisCarController axisCarController;
	NoBtnMobileCarController noBtnMobileCarController;
	
	public Material bodyMaterial;
	public Material rimMaterial;
	public Material windowMaterial;
	
	public MeshFilter rimFL;
    public MeshFilter rimFR;
    public MeshFilter rimRL;
    public MeshFilter rimRR;
    public MeshFilter windowMesh;
    
    public ParticleSystem nosLeft;
    public ParticleSystem nosRight;

    [HideInInspector]
    public GameObject carBodyGroup;
    [HideInInspector]
    public GameObject carBodyChildsGroup;

    private List<MeshFilter> bodyParts = new List<MeshFilter>();
    
    public Transform baseBodyPart;

    private static Dictionary<string, int> li;
    
	void Awake() {

        // Two empty grouping objects are made under the car; spawned parts and the base body go
        // into carBodyGroup, which CarDecalManager uses as the projection target when combining is
        // non-destructive.
        carBodyGroup = new GameObject();
        carBodyGroup.name = "CarBodyGroup";
        carBodyGroup.transform.localPosition = new Vector3(0, 0, 0);
        carBodyGroup.transform.parent = this.transform;

        carBodyChildsGroup = new GameObject();
        carBodyChildsGroup.name = "CarBodyChildsGroup";
        carBodyChildsGroup.transform.localPosition = new Vector3(0, 0, 0);
        carBodyChildsGroup.transform.parent = this.transform;
		
        // In the Garage scene, the body meshes are left uncombined, and the racing and arcade
        // components are turned off further down.
        if(Application.loadedLevelName.Equals("Garage")){
			nonDistructiveMeshCombine = true;
		}else{
			nonDistructiveMeshCombine = false;
		}
        
        cars = CarManager.cars;
		meshCombined = false;
		carSetupCompleted = false;

        baseBodyPart.parent = carBodyGroup.transform;

        if(Application.loadedLevelName.Equals("Garage")){
			gameObject.GetComponent<RacingGameKit.Racer_Register>().enabled=false;
			gameObject.GetComponent<Arcader>().enabled=false;
		}

        // If no CarManager object exists, one is built with the three components this class reads,
        // so the lookups below find them.
        carManagerObject = GameObject.Find("CarManager");
        if (carManagerObject == null)
        {
            Debug.Log("carManagerObject is Null");
            carManagerObject = new GameObject();
            carManagerObject.name = "CarManager";
            carManagerObject.AddComponent<CarProperties>();
            carManagerObject.AddComponent<CarConfigurationManager>();
            carManagerObject.AddComponent<CarManager>();
        }
        carConfigurationManager = carManagerObject.GetComponent<CarConfigurationManager>();
        property = carManagerObject.GetComponent<CarProperties>();
        property.GeneratePartCollection();
        
        nosLeft.emissionRate = 0f;
        nosRight.emissionRate = 0f;
	}
	
	void OnEnable() {
		carSpwanPos = transform;

		combinedMesh = gameObject.GetComponent<MeshCombine>();
		if (combinedMesh == null)
			combinedMesh = gameObject.AddComponent<MeshCombine>();
		carDecalManager = GetComponent<CarDecalManager>();
	}

	void Start() {
		CarManager.instance.carProperties.GeneratePartCollection();

		// The car is built here only in single-player mode, from the saved selection; in other
		// modes it is built only when a CreateCar overload is called.
		if(GlobalManager.instance.m_eGameMode == EGameMode.SinglePlayer){
			CreateCar(PreferenceManager.SelectedCar);
			
		}
		
		axisCarController = this.GetComponent<AxisCarController>();
		noBtnMobileCarController = this.GetComponent<NoBtnMobileCarController>();
	}

	public void CreateCar(string carName) {
		this.carName = carName;
		
        // carSetupCompleted lets only the first CreateCar call build parts; later calls just
        // record the name.
        if (!carSetupCompleted)
        {
			ReadCarProperties(carName, PreferenceManager.CarProperties, bodyMaterial, rimMaterial, windowMaterial);
		}
    }
    
    public void CreateCar(string carName, string carProperties) {
		this.carName = carName;

		if (!carSetupCompleted) {
			ReadCarProperties(carName, carProperties, bodyMaterial, rimMaterial, windowMaterial);
		}
	}
	
	/// <summary>
	/// newBodyMaterialProperties is read by position: 0 is the material name, 1 the body color hex,
	/// 2 the decal color hex, 3 the decal folder, 4 the decal texture name, 5 the rim color hex and
	/// 6 the window color hex; an array shorter than seven throws. The three source materials are
	/// copied first, so the shared assets stay unchanged.
	/// </summary>
	public void CreateCar(string carName, string carProperties, string[] newBodyMaterialProperties) {
		Material newBodyMaterial = new Material(bodyMaterial);
		Material newRimMaterial = new Material(rimMaterial);
		Material newWindowMaterial = new Material(windowMaterial);
		
		newBodyMaterial.name = newBodyMaterialProperties[0];
		newBodyMaterial.SetColor("_Color", HexToColor(newBodyMaterialProperties[1]));
		newBodyMaterial.SetColor("_DecalColor", HexToColor(newBodyMaterialProperties[2]));
		
		Debug.Log("Path : "+"Cars/GeneralTextures/Decals/"+newBodyMaterialProperties[3]+"/"+newBodyMaterialProperties[4]);
		// For example, folder Flames and name X give Cars/GeneralTextures/Decals/Flames/X; a
		// missing resource leaves the decal texture null.
		Texture2D newDecalTexture = (Texture2D)Resources.Load("Cars/GeneralTextures/Decals/"+newBodyMaterialProperties[3]+"/"+newBodyMaterialProperties[4]);
		
		newBodyMaterial.SetTexture("_DecalTex",newDecalTexture);
		
		newRimMaterial.SetColor("_Color", HexToColor(newBodyMaterialProperties[5]));
		
		newWindowMaterial.SetColor("_Color", HexToColor(newBodyMaterialProperties[6]));
		
		
		this.carName = carName;

		if (!carSetupCompleted) {
			ReadCarProperties(carName, carProperties, newBodyMaterial, newRimMaterial, newWindowMaterial);
		}
	}
	
	private void ReadCarProperties(string carName, string inCarProperties,Material newBodyMaterial,Material newRimMaterial,Material newWindowMaterial) {
		// Each slot i of the returned array is an ID or hex value for the part whose prefix
		// CarManager.GetItemName(i) returns, so both follow the same index order.
		carProperties = property.GeneratePartCollection(carName, inCarProperties);

		string partName;
		string partID;

		for (int i = 0; i < carProperties.Length; ++i) {
			partName = CarManager.instance.GetItemName(i);

			partID = carProperties[i];
			
			SpawnCarPart(carName,partName, partID);
		}
		
		Resources.UnloadUnusedAssets();

		// Setup is flagged complete before this coroutine reaches its combine step, which runs
		// only after a 0.02 second wait.
		StartCoroutine(PrepareBodyParts(newBodyMaterial,newRimMaterial,newWindowMaterial));

		carSetupCompleted = true;
		
		if (GlobalManager.instance && GlobalManager.instance.m_eGameState == EGameState.InGame)
			GameManager.instance.SetInGameState(EInGameState.StartRace);
    }

    /// <summary>
    /// Builds a resource path from the part prefix and ID: Rim_ with ID 3 loads
    /// Cars/GeneralMeshes/Rim_3, which all cars share, while Hood_ with ID 2 loads
    /// Cars/&lt;carName&gt;/Hood_2. Paint entries recolor materials from carProperties instead of
    /// spawning anything, and the vinyl, performance and plate entries do nothing here.
    /// </summary>
    void SpawnCarPart(string carName, string partName, string partID) {
		GameObject partObject = null;
		switch(partName){
			case "Rim_" : partObject = (GameObject)Resources.Load("Cars/GeneralMeshes/" + partName + partID); break;
			
			case "Roof_Scoop_":
			case "Side_Skirts_":
			case "Spoiler_":
			case "Bumper_Front_":
			case "Hood_":
			case "Bumper_Rear_": partObject = (GameObject)Resources.Load("Cars/" + carName + "/" + partName + partID); break;
			
			case "VinylF_":
			case "VinylT_":
			case "VinylS_":
			case "VinylU_":
			case "VinylH_": break;
			
			case "Suspension_": break;
			case "Nitro_": break;
			case "Engine_": break;
			case "Turbo_": break;
			case "Tire_": break;
			
			case "BodyPaint_": UpdateBodyColor(); break;
			
			case "RimPaint_": UpdateRimColor(); break;
			
			case "WindowTint_": UpdateWindowGalssColor(); break;
			
			case "NumberPlate_": break;
			
			case "VinylPaint_": UpdateVinylColor(); break;
			
			case "VinylType_": break;
		}
		
		if(partObject != null){
			// A rim prefab serves only as a mesh source: its first child mesh is copied to all
			// four wheel filters, the left wheels get a fixed rotation, and the instance is kept
			// hidden in currentRim.
			if(partName.Equals("Rim_")){
				partObject = (GameObject)Resources.Load("Cars/GeneralMeshes/" + partName + partID);
				
				instAsset = (GameObject) Instantiate(partObject, carSpwanPos.position, partObject.transform.rotation);

				rimFL.mesh = instAsset.GetComponentInChildren<MeshFilter>().mesh;
				rimFL.gameObject.transform.rotation = new Quaternion(0,180,0,0);
				rimFR.mesh = instAsset.GetComponentInChildren<MeshFilter>().mesh;
				rimRL.mesh = instAsset.GetComponentInChildren<MeshFilter>().mesh;
				rimRL.gameObject.transform.rotation = new Quaternion(0,180,0,0);
				rimRR.mesh = instAsset.GetComponentInChildren<MeshFilter>().mesh;
				
				currentRim = instAsset;

				instAsset.SetActive(false);
			}else {
				instAsset = (GameObject) Instantiate(partObject, carSpwanPos.position, partObject.transform.rotation);

				if(partName.Contains("Roof_Scoop_")){
					currentRoofScoop = instAsset;
				} else if(partName.Contains("Side_Skirts_")) {
					currentSideSkirt = instAsset;
				} else if(partName.Contains("Spoiler_")) {
					currentSpoiler = instAsset;
				} else if(partName.Contains("Bumper_Front_")) {
					currentFrontBumper = instAsset;
				} else if(partName.Contains("Hood_")) {
					currentHood = instAsset;
				} else if(partName.Contains("Bumper_Rear_")) {
					currentRearBumper = instAsset;
				} 
			}
		}

        // Every transform under the spawned part moves to layer 14, the same layer the decal
        // projector filters on, and the part is parented under carBodyGroup.
        Transform[] listOfChildObject = instAsset.GetComponentsInChildren<Transform>();
        
        instAsset.transform.parent = carBodyGroup.transform;

        for(int i = 0; i< listOfChildObject.Length; i++) {
            listOfChildObject[i].gameObject.layer = 14;
		}
	}

	/// <summary>
	/// Collects the MeshFilter of every renderer under the car that has a material slot named
	/// exactly Body and hands them to MeshCombine. It uses the per-call material copy in game and
	/// the shared material otherwise, and sets no material when GlobalManager is missing.
	/// </summary>
	IEnumerator PrepareBodyParts(Material newBodyMaterial, Material newRimMaterial, Material newWindowMaterial) {
		MeshRenderer[] carParts = gameObject.GetComponentsInChildren<MeshRenderer>();

		for(int i = 0; i < carParts.Length; ++i) {
            carParts[i].useLightProbes = true;
				
			for(int j = 0; j < carParts[i].sharedMaterials.Length; ++j) {
                if(carParts[i].sharedMaterials[j].name.Equals("Body")){
					bodyParts.Add(carParts[i].gameObject.GetComponent<MeshFilter>());
				}
			}
				
		}
		
		combinedMesh.meshFilters = bodyParts.ToArray();
		
		if(GlobalManager.instance){
			if(GlobalManager.instance.m_eGameState == EGameState.InGame){
				combinedMesh.material = newBodyMaterial;
			}else{
				combinedMesh.material = bodyMaterial;
			}
		}
		
		yield return new WaitForSeconds(0.02f);
		
        CombineMesh();
		
		// The rim and window copies replace the renderers' materials only in game; elsewhere, the
		// shared materials recolored by the paint entries stay in place.
		if(GlobalManager.instance && GlobalManager.instance.m_eGameState == EGameState.InGame){
			rimFL.renderer.material = newRimMaterial;
			rimFR.renderer.material = newRimMaterial;
			rimRL.renderer.material = newRimMaterial;
			rimRR.renderer.material = newRimMaterial;
		}
        
		if(GlobalManager.instance && GlobalManager.instance.m_eGameState == EGameState.InGame){
			windowMesh.renderer.material = newWindowMaterial;
		}
    }

    /// <summary>
    /// Puts the whole car hierarchy on the IGNORE layer for 15 seconds, then returns it to CAR.
    /// </summary>
    IEnumerator MoveCarInIgnoreLayer() {
        ChangeLayersRecursively(transform, "IGNORE");
        yield return new WaitForSeconds(15f);
        layerChangeForIgnoreProcessor();
    }

    /// <summary>
    /// Works depth-first: each child is set by the loop and again by the recursive call, which then
    /// handles that child's own children.
    /// </summary>
    public void ChangeLayersRecursively(Transform trans, string LayerName) {
        trans.gameObject.layer = LayerMask.NameToLayer(LayerName);
        for (int i = 0; i < trans.childCount; i++) {
            trans.GetChild(i).gameObject.layer = LayerMask.NameToLayer(LayerName);
            ChangeLayersRecursively(trans.GetChild(i), LayerName);
        }
    }

    public void layerChangeForIgnoreProcessor() {
        ChangeLayersRecursively(transform, "CAR");
    }

    public void UpdateBodyColor() {
        // Indexes by ECarParts value, so carProperties must already be filled by
        // ReadCarProperties; the combined mesh is pointed at the recolored shared material.
        Color32 color = HexToColor(carProperties[(int)ECarParts.BodyPaint]);
        bodyMaterial.SetColor("_Color", color);
        
        combinedMesh.material = bodyMaterial;
    }
    
    private void UpdateWindowGalssColor() {
        Color32 color = HexToColor(carProperties[(int)ECarParts.WindowTint]);
        windowMaterial.SetColor("_Color", color);
    }

    public void UpdateRimColor() {
        Color32 color = HexToColor(carProperties[(int)ECarParts.RimPaint]);
        rimMaterial.SetColor("_Color", color);
    }

    private void UpdateVinylColor() {
        // Vinyl type 5, whose textures come from the Hot folder in UpdateDecals, always gets a
        // white decal tint; an unparsable type counts as 0 and takes the vinyl color.
        Color32 color = HexToColor(carProperties[(int)ECarParts.VinylPaint]);

        int vinylType = 0;
        int.TryParse(carProperties[(int)ECarParts.AppliedVinylType], out vinylType);

        if (vinylType == 5) {
            bodyMaterial.SetColor("_DecalColor", Color.white);
        } else {
            bodyMaterial.SetColor("_DecalColor", color);
        }
    }

    /// <summary>
    /// Loads the applied vinyl texture and projects it again. Types 1 to 5 choose the folders
    /// Flames, Tribal, Stripes, Unique and Hot; type 3 uses the top projector, type 5 the spherical
    /// one, and types 1, 2 and 4 the side one. Any other type leaves the folder empty, which gives
    /// a path with a double slash, and runs no projector.
    /// </summary>
    public void UpdateDecals() {
        int decalInt = 0;
        int.TryParse(carProperties[(int)ECarParts.AppliedVinylType], out decalInt);
        ECarParts partName = carConfigurationManager.GetAppliedVinyl(decalInt);
        string decalName = carConfigurationManager.GetVinylName(decalInt, (int)partName);
        string decalFolder = string.Empty;

        switch (decalInt) {
            case 1:
                    decalFolder = "Flames";
                break;
            case 2:
                    decalFolder = "Tribal";
                break;
            case 3:
                    decalFolder = "Stripes";
                break;
            case 4:
                    decalFolder = "Unique";
                break;
            case 5:
                    decalFolder = "Hot";
                break;
        }

        Texture2D vinyl = (Texture2D)Resources.Load("Cars/GeneralTextures/Decals/" + decalFolder + "/" + decalName);
        bodyMaterial.SetTexture("_DecalTex", vinyl);

        switch (decalInt) {
            case 1:
            case 2:
            case 4:
                GetComponent<CarDecalManager>().UpdateSideProjectors();
                break;

            case 3:
                GetComponent<CarDecalManager>().UpdateTopProjectors();
                break;

            case 5:
                GetComponent<CarDecalManager>().UpdateSphericalProjectors();
                break;
        }
    }

    /// <summary>
    /// Destructive combining happens only outside the Garage. Init must run before UpdateDecals
    /// because it creates the ProjectUV component that the projectors use.
    /// </summary>
    public void CombineMesh() {
        if (nonDistructiveMeshCombine) {
        } else {
            combinedMesh.CombineMeshesDistructive();
        }
       
        carDecalManager.Init();
        UpdateDecals();
    }

    public void HideDecals() {
    }

    public void ShowDecals() {
    }

    /// <summary>
    /// Reads the first six characters as RRGGBB hex, so FF8000 gives 255, 128, 0 with alpha 255; a
    /// null, short or non-hex string falls back to gray.
    /// </summary>
    Color32 HexToColor(string hex) {
        try {
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

            return new Color32(r, g, b, 255);
        } catch {
            return Color.gray;
        }
    }

    /// <summary>
    /// Does the reverse of HexToColor and drops alpha: 255, 128, 0 gives FF8000.
    /// </summary>
    string ColorToHex(Color32 color) {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }
    
    /// <summary>
    /// Any trigger contact in the Garage arms the handbrake, which LateUpdate then applies.
    /// </summary>
    void OnTriggerEnter(Collider collider) {
		if(Application.loadedLevelName.Equals("Garage")){
			applyHandBrake = true;
		}
	}

    /// <summary>
    /// Each frame in the Garage, the handbrake goes through whichever controller is enabled, with
    /// AxisCarController checked first; once speed drops below 0.2 the flag clears, even in a frame
    /// where a trigger has just set it.
    /// </summary>
    void LateUpdate() {
		if(Application.loadedLevelName.Equals("Garage")){
			if(applyHandBrake){
				if(axisCarController.enabled){
					axisCarController.ApplyHandbrake();
				}else if(noBtnMobileCarController.enabled){
					noBtnMobileCarController.ApplyHandbrake();
				} 
				 
			}
			
			if(rigidbody.velocity.magnitude < 0.2f){
				applyHandBrake = false;
			}
		}
	}
}
