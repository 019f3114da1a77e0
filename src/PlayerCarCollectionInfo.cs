/*
 * Keeps the player's car collection as a JSON tree read from a file in the persistent data folder,
 * with getters and setters for each car's name, price, lock and purchase flags and unlock level.
 * Setters change only the tree in memory; SaveCarCollectionInfo writes the whole tree back to the
 * same file.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;
public class PlayerCarCollectionInfo : MonoBehaviour {
	[HideInInspector]
	public JSONNode JCarCollectionList;
	private string path;
	void Awake(){
		Init();
	}
	public void Init()
	{
		JCarCollectionList = ReadFileIntoNode("PlayerCarCollectionInfo");
	}

	/// <summary>
	/// Returns null when the file does not exist; the list then stays null until Init runs again
	/// with the file present.
	/// </summary>
	JSONNode ReadFileIntoNode(string file)
	{
		JSONNode jsonNode = null;
		string strJSON = null;
		path = Application.persistentDataPath+"/"+file+".json";
		
		if(File.Exists(path))
		{
			using(FileStream fsJSON = new FileStream(path,FileMode.Open))
			{
				using(StreamReader readJSON = new StreamReader(fsJSON))//StreamReader is used to read the file
				{
					strJSON = readJSON.ReadToEnd();
					readJSON.Close();
				}
				fsJSON.Close();
			}
			jsonNode = JSON.Parse(strJSON);
		}
		return jsonNode;
	}

	public string GetCarDisplayName(string selectedCar){
		// Every accessor indexes first by the car key and then by a field name, so an unknown key
		// or field reaches the SimpleJSON conversions rather than a check here.
		return (string)JCarCollectionList[selectedCar]["name"];
	}
	
	
	public int GetCarPrice(string selectedCar){
		return (int)JCarCollectionList[selectedCar]["price"].AsInt;
	}
	
	public bool GetCarLockState(string selectedCar){
		return (bool) JCarCollectionList[selectedCar]["locked"].AsBool;
	}
	
	public int GetCarUnlockedAtLevel(string selectedCar){
		return (int) JCarCollectionList[selectedCar]["unlockedatlevel"].AsInt;
	}
	
	public void SetCarLockedState(string selectedCar, bool state){
		JCarCollectionList[selectedCar]["locked"].AsBool = state;
	}
	
	public void SaveCarCollectionInfo()
	{
		// The tree is serialised whole, so every car's entries are written, not only the ones
		// changed.
		string json_string = JCarCollectionList.ToString();
		
		path = Application.persistentDataPath+"/PlayerCarCollectionInfo.json";
		using (FileStream fsJSON = new FileStream(path,FileMode.Create))//FileMode.Create overwrites the file
		{
			using (StreamWriter writeJSON = new StreamWriter(fsJSON))//StreamWriter is used to write the file
			{
				writeJSON.Write(json_string);
				writeJSON.Close();
			}
			fsJSON.Close();
		}
	}
	
	public bool GetCarPurchaseState(string selectedCar){
		return (bool) JCarCollectionList[selectedCar]["purchased"].AsBool;
	}
	
	public void SetCarPurchaseState(string selectedCar, bool state){
		JCarCollectionList[selectedCar]["purchased"].AsBool = state;
	}
}
