using UnityEngine;
using SimpleJSON;
using System.IO;
#region CarParts

/// <summary>
/// This class responisble to check for the Player Car State and whether he has unlocked the parts or not and he should load the part byt his database
/// according to what part he used
/// </summary>
public class CarConfigurationManager : MonoBehaviour {

	/// <summary>
	/// These three nodes hold BodyParts.json, Performance.json and Visuals.json from
	/// persistentDataPath. Getters and setters below look entries up by the item name with the
	/// PartID appended. Changes stay in memory until the matching Save method runs.
	/// </summary>
	public JSONNode JBodyPartProperty;
	public JSONNode JPerformanceProperty;
	public JSONNode JVisualProperty;

	/// <summary>
	/// ReadFileIntoNode and every Save method reuse this field, so it holds whichever file was
	/// touched last.
	/// </summary>
	private string path;
	private GameObject carHandler;
	private CarProperties carProperties;
	private string carName; // To get the player car used to load by default 
	
	/// <summary>
	/// Unity runs Awake on scene objects before any Start, so the nodes are loaded before other
	/// scripts' Start methods can query them.
	/// </summary>
	void Awake() {
		Init ();
	}

	/// <summary>
	/// Initializing the Car Properties . Getting the File and parsing the JSON  
	/// </summary>
	public void Init() {
		JBodyPartProperty = ReadFileIntoNode("BodyParts");
		JPerformanceProperty = ReadFileIntoNode ("Performance");
		JVisualProperty = ReadFileIntoNode ("Visuals");
		// A GameObject named "CarManager" with a CarProperties component must be in the scene.
		// Otherwise Find returns null and the next line throws.
		carHandler = GameObject.Find ("CarManager");
		carProperties = carHandler.GetComponent<CarProperties>();
		carProperties.GeneratePartCollection ();
		carName = PreferenceManager.SelectedCar;
	}

	/// <summary>
	/// If the file is missing, this returns null and the matching node stays null. Any later getter
	/// or setter on that node then throws, so the files must exist before Init runs.
	/// </summary>
	private JSONNode ReadFileIntoNode(string file) {
			JSONNode js = null;
			string contents=null;
			path = Application.persistentDataPath + "/"+file+".json";
			if (File.Exists (path)) {
					using (FileStream fs = new FileStream (path,FileMode.Open)) {
							using (StreamReader sr = new StreamReader(fs)) {
									contents = sr.ReadToEnd ();
									sr.Close ();
							}
							fs.Close ();
					}
					js = JSONNode.Parse (contents);
			} else {
					Debug.Log ("File Doesn't Exist : " + path);
			}
			return js;
	} 
	/// <summary>
	/// Function outside to get the part name and decide whether lock or not 
	/// </summary>
	/// <param name="aECarPart">Car Part.</param>
	public bool IsCarBodyPartLocked(ECarParts aECarPart,int PartID) 
	{
		// The key gets no separator here: with PartID 3 it is the item name followed by "3". The
		// complete-name overloads expect that same joined key.
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JBodyPartProperty [itemName + PartID] ["locked"].AsBool;
	}

	public bool IsCarBodyPartLocked(string completePartName)
	{
		return JBodyPartProperty [completePartName] ["locked"].AsBool;
	}
	/// <summary>
	/// Changes the body part lock state maybe from Database or from shop after in app purchase
	/// </summary>
	/// <param name="aECarPart">Car Part.</param>
	public void ChangeBodyPartLockState(ECarParts aECarPart,int PartID,bool unlocked)
	{
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		// The flag is stored in "locked" exactly as given, so passing true marks the part locked.
		JBodyPartProperty [itemName + PartID] ["locked"].AsBool = unlocked;
		
	}

	/// <summary>
	/// Works like the enum overload but takes the already joined key; the value is again written to
	/// "locked" as given.
	/// </summary>
	public void ChangeBodyPartLockState(string completePartName,bool unlocked)
	{
		JBodyPartProperty [completePartName] ["locked"].AsBool = unlocked;
	}

	/// <summary>
	/// Gets the body part price from the database again specific to the part Name
	/// </summary>
	/// <returns>The car body part price.</returns>
	/// <param name="aECarPart">Car Part.</param>
	public int GetCarBodyPartPrice(ECarParts aECarPart,int PartID) 
	{
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JBodyPartProperty[itemName + PartID] ["price"].AsInt;
	}

	public int GetCarBodyPartPrice(string completePartName)
	{
		return JBodyPartProperty[completePartName] ["price"].AsInt;
	}

	/// <summary>
	/// Gets the body part unlocked at level.
	/// </summary>
	/// <returns>The body part unlocked at level.</returns>
	/// <param name="aECarPart">Auto car part.</param>
	/// <param name="PartID">Part I.</param>
	public int GetBodyPartUnlockedAtLevel(ECarParts aECarPart,int PartID)
	{
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JBodyPartProperty [itemName + PartID] ["unlockedatlevel"].AsInt;
	}
	
	public int GetBodyPartUnlockedAtLevel(string completePartName)
	{
		return JBodyPartProperty [completePartName] ["unlockedatlevel"].AsInt;
	}

	public bool IsBodyPartApplied(ECarParts aECarPart,int PartID)
	{
				string itemName = CarManager.instance.GetItemName((int)aECarPart);
				return JBodyPartProperty [itemName + PartID] ["applied"].AsBool;
	}

	public bool IsBodyPartApplied(string completePartName) {
		return JBodyPartProperty [completePartName] ["applied"].AsBool;
	}

	/// <summary>
	/// Sets the body part to equipped or to not
	/// </summary>
	/// <param name="completePartName">Complete part name.</param>
	public void SetBodyPartApplied(string completePartName,bool applied) 
	{
		JBodyPartProperty [completePartName] ["applied"].AsBool = applied ;
	}

	/// <summary>
	/// Saves the body parts updates to Json File
	/// </summary>
	public void SaveBodyPartsUpdates(){
		// Nothing reaches disk until this runs. FileMode.Create truncates the existing file, so
		// the whole node is rewritten each time.
		string values = JBodyPartProperty.ToString();
		path = Application.persistentDataPath + "/BodyParts.json";
		using (FileStream fs = new FileStream (path, FileMode.Create)) {
			using(StreamWriter sw = new StreamWriter(fs)) {
				sw.Write(values);
				sw.Close();
			}
			fs.Close();			
		}
		 
	}

	public string  GetBodyPartName(ECarParts aECarPart) {
		// The ID comes from the part currently set in carProperties, not from the "applied" flags
		// in the JSON.
		string partName = CarManager.instance.GetItemName((int)aECarPart) + carProperties.GetPartID(aECarPart).ToString();
		return partName;
	}

	public string GetVinylName() {
		int appliedVinylType = carProperties.GetPartID (ECarParts.AppliedVinylType) ;
		// This takes two steps. The applied vinyl type picks which vinyl part is used, and that
		// part's own ID is then looked up. Type 0 resolves to ECarParts.MAX.
		int appliedVinylID = carProperties.GetPartID (GetAppliedVinyl (appliedVinylType));
		string vinylName  = CarManager.instance.GetItemName((int)GetAppliedVinyl (appliedVinylType)) + appliedVinylID.ToString ();
		return vinylName;
	}

	/// <summary>
	/// Builds the name the same way as GetVinylName(), but for the given vinyl type instead of the
	/// applied one.
	/// </summary>
	public string GetVinylName(int VinylType,int PartID) {
		string vinylName = CarManager.instance.GetItemName((int)GetAppliedVinyl (VinylType)) + carProperties.GetPartID (GetAppliedVinyl (VinylType)).ToString();
		return vinylName;
	}

	/// <summary>
	/// Types 1 to 5 map to the five vinyl parts. 0 and any other value give ECarParts.MAX, which
	/// callers pass on to GetItemName unchanged.
	/// </summary>
	public ECarParts GetAppliedVinyl (int AppliedVinylType) {
		ECarParts appliedVinylPart = ECarParts.MAX;
		switch (AppliedVinylType) {
		case 1 : appliedVinylPart = ECarParts.VinylFlames;
			break;
		case 2 : appliedVinylPart = ECarParts.VinylTribal;
			break;

		case 3 : appliedVinylPart = ECarParts.VinylStripe;
			break;

		case 4 : appliedVinylPart = ECarParts.VinylUnique;
			break;

		case 5 : appliedVinylPart = ECarParts.VinylHot;
			break;

		case 0 : appliedVinylPart = ECarParts.MAX;
			break;
		}
		return appliedVinylPart;
	}
	#endregion

	#region CarPerformance

	/// <summary>
	/// Determines whether this car performance part is locked the specified aECarPart PartID.
	/// </summary>
	/// <returns><c>true</c> if this instance is locked the specified aECarPart PartID; otherwise, <c>false</c>.</returns>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	public bool IsCarPerformancePartLocked(ECarParts aECarPart,int PartID) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JPerformanceProperty [itemName + PartID] ["locked"].AsBool;
	}

	public bool IsCarPerformancePartLocked(string completePartName) {
		return JPerformanceProperty [completePartName] ["locked"].AsBool;
	}
	/// <summary>
	/// Sets the car performance part lock state.
	/// </summary>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	public void SetCarPerformancePartLockState(ECarParts aECarPart,int PartID,bool unlocked) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		JPerformanceProperty [itemName + PartID] ["locked"].AsBool = unlocked;
	}

	public void SetCarPerformancePartLockState(string completeName, bool unlocked) {
		JPerformanceProperty [completeName] ["locked"].AsBool = unlocked;
	}
	/// <summary>
	/// Gets the car performance part price.
	/// </summary>
	/// <returns>The car performance part price.</returns>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformancePartPrice(ECarParts aECarPart,int PartID) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JPerformanceProperty [itemName + PartID] ["price"].AsInt;
	}


	/// <summary>
	/// Gets the car performance part unlocked at level.
	/// </summary>
	/// <returns>The car performance part unlocked at level.</returns>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformanceUnlockedAtLevel(ECarParts aECarPart,int PartID) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JPerformanceProperty [itemName + PartID] ["unlockedatlevel"].AsInt;
	}


	/// <summary>
	/// Gets the car engine max power.
	/// </summary>
	/// <returns>The car engine max power.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformancePartMaxPower(int PartID) {

		// Engine stats use a fixed "Engine_" prefix and take only the ID; PartID 2 reads the
		// "Engine_2" entry.
		return JPerformanceProperty ["Engine_" + PartID] ["maxpower" ].AsInt;

	}
	/// <summary>
	/// Gets the car performance part max torque.
	/// </summary>
	/// <returns>The car performance part max torque.</returns>
	/// <param name="PartID">Part I.</param>
	public int GetCarPerformancePartMaxTorque(int PartID) {
		
		return JPerformanceProperty ["Engine_" + PartID] ["maxtorque" ].AsInt;
		
	}
	/// <summary>
	/// Gets the car performance part max power RPM.
	/// </summary>
	/// <returns>The car performance part max power RPM.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformancePartMaxPowerRPM(int PartID) {
		
		return JPerformanceProperty ["Engine_" + PartID] ["maxpowerrpm" ].AsInt;
		
	}
	/// <summary>
	/// Gets the car performance part max torque RPM.
	/// </summary>
	/// <returns>The car performance part max torque RPM.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformancePartMaxTorqueRPM(int PartID) {
		
		return JPerformanceProperty ["Engine_" + PartID] ["maxtorquerpm" ].AsInt;
		
	}
	/// <summary>
	/// Gets the car performance part max RPM.
	/// </summary>
	/// <returns>The car performance part max RPM.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformancePartMaxRPM(int PartID) {
		
		return JPerformanceProperty ["Engine_" + PartID] ["maxrpm" ].AsInt;
		
	}
	/// <summary>
	/// Gets the car nitro time.
	/// </summary>
	/// <returns>The car nitro time.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartNitroTime(int PartID) {
		
		// Nitro entries use the fixed "Nitro_" prefix, in the same form as the engine keys.
		return JPerformanceProperty ["Nitro_" + PartID] ["time" ].AsFloat;
		
	}
	/// <summary>
	/// Gets the car performance part nitro power factor.
	/// </summary>
	/// <returns>The car performance part nitro power factor.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartNitroPowerFactor(int PartID) {
		
		return JPerformanceProperty ["Nitro_" + PartID] ["powerfactor" ].AsFloat;
		
	}
	/// <summary>
	/// Gets the car performance part anti rollbar.
	/// </summary>
	/// <returns>The car performance part anti rollbar.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarPerformancePartAntiRollbar(int PartID) {
		
		// All suspension values come from the "Suspension_" entry with the same ID.
		return JPerformanceProperty ["Suspension_" + PartID] ["antirollbar" ].AsInt;
		
	}
	/// <summary>
	/// Gets the car performance part camber.
	/// </summary>
	/// <returns>The car performance part camber.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartCamber(int PartID) {
		
		return JPerformanceProperty ["Suspension_" + PartID] ["camber" ].AsFloat;
		
	}
	/// <summary>
	/// Gets the car performance part caster.
	/// </summary>
	/// <returns>The car performance part caster.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartCaster(int PartID) {
		
		return JPerformanceProperty ["Suspension_" + PartID] ["caster" ].AsFloat;
		
	}
	/// <summary>
	/// Gets the car performance part suspension travel.
	/// </summary>
	/// <returns>The car performance part suspension travel.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartSuspensionTravel(int PartID) {
		
		return JPerformanceProperty ["Suspension_" + PartID] ["stravel" ].AsFloat;
		
	}
	/// <summary>
	/// Gets the car performance part suspension rate.
	/// </summary>
	/// <returns>The car performance part suspension rate.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartSuspensionRate(int PartID) {
		return JPerformanceProperty ["Suspension_" + PartID] ["srate" ].AsFloat;
	}

	/// <summary>
	/// Gets the car performance part tire type.
	/// </summary>
	/// <returns>The car performance part tire type.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	/// <param name="isFront">If set to <c>true</c> is front.</param>
	public string GetCarPerformancePartTireType(int PartID,bool isFront) {
		// Front and rear tire types are stored as separate strings in one "Tire_" entry.
		if (isFront) return (string)JPerformanceProperty["Tire_" + PartID] ["front" ];
		else return (string)JPerformanceProperty["Tire_" + PartID] ["rear" ];
		
	}
	/// <summary>
	/// Gets the car performance part final drive ratio.
	/// </summary>
	/// <returns>The car performance part final drive ratio.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartFinalDriveRatio(int PartID) {
		// The final drive ratio and the shift-up RPM are read from the "Turbo_" entry, not from
		// "Engine_".
		return JPerformanceProperty ["Turbo_" + PartID] ["fdr" ].AsFloat;
	}
	/// <summary>
	/// Gets the car performance part shift up R.
	/// </summary>
	/// <returns>The car performance part shift up R.</returns>
	/// <param name="PartID">Part IDentifier.</param>
	public float GetCarPerformancePartShiftUpRPM(int PartID) {
		return JPerformanceProperty ["Turbo_" + PartID] ["shiftuprpm" ].AsFloat;
	}

	/// <summary>
	/// Saves the performance updates.
	/// </summary>
	public void SavePerformanceUpdates(){
		string values = JPerformanceProperty.ToString();
		path = Application.persistentDataPath + "/Performance.json";
		// The file is truncated and fully rewritten, as for the body parts.
		using (FileStream fs = new FileStream (path, FileMode.Create)) {
			using(StreamWriter sw = new StreamWriter(fs)) {
				sw.Write(values);
				sw.Close();
			}
			fs.Close();			
		}
		
	}
	#endregion

	#region CarVisual

	/// <summary>
	/// Gets the car visual part price.
	/// </summary>
	/// <returns>The car visual part price.</returns>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	public int GetCarVisualPartPrice(ECarParts aECarPart,int PartID) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return JVisualProperty [itemName + PartID] ["price"].AsInt;
	}
	/// <summary>
	/// Gets the car visual part color.
	/// </summary>
	/// <returns>The car visual part color.</returns>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	public string GetCarVisualPartColor(ECarParts aECarPart,int PartID) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		return (string)JVisualProperty [itemName + PartID] ["color"];
	}
	/// <summary>
	/// Sets the car visual part color.
	/// </summary>
	/// <param name="aECarPart">Car Part.</param>
	/// <param name="PartID">Part IDentifier.</param>
	/// <param name="color">Color.</param>
	public void SetCarVisualPartColor(ECarParts aECarPart,int PartID,string color) {
		string itemName = CarManager.instance.GetItemName((int)aECarPart);
		// The colour is stored as a plain string in whatever form the caller passes; it is not
		// parsed here.
		JVisualProperty [itemName + PartID] ["color"] = (JSONNode)color;
	}
	/// <summary>
	/// Gets the number plate text.
	/// </summary>
	/// <returns>The number plate text.</returns>
	public string GetNumberPlateText() {
		// There is only one plate entry, and its ID is fixed at 1 no matter which car is selected.
		return (string)JVisualProperty ["NumberPlate_1"] ["text"];
	}
	/// <summary>
	/// Sets the number plate text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetNumberPlateText(string text) {
		JVisualProperty ["NumberPlate_1"] ["text"] = (JSONNode)text;
	}

	/// <summary>
	/// Saves the visual updates.
	/// </summary>
	public void SaveVisualUpdates(){
		string values = JVisualProperty.ToString();
		// Only the visual node is written; body part and performance changes need their own Save
		// calls.
		path = Application.persistentDataPath + "/Visuals.json";
		using (FileStream fs = new FileStream (path, FileMode.Create)) {
			using(StreamWriter sw = new StreamWriter(fs)) {
				sw.Write(values);
				sw.Close();
			}
			fs.Close();			
		}
		Debug.Log ("Saved .... Visual");
	}

}

	#endregion
