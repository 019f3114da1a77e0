/*
 * Copies bundled JSON and text resources into the persistent data folder so that other code can
 * read and write them from there. Awake calls one copier per file. Each copier builds a path under
 * Application.persistentDataPath and does nothing if that file already exists; otherwise it loads
 * the TextAsset from Resources and writes it out. JSON files are parsed and re-serialized with
 * SimpleJSON and saved as .json, while car setups and chapter info are copied as raw text into
 * .txt files.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;

public class CreateGameData : MonoBehaviour {

	void Awake () {

		CreateFileAtPersistentDataPath("ItemPurchaseInfo");
		CreateFileAtPersistentDataPath("LevelProgressionInfo");
		CreateFileAtPersistentDataPath("PlayerCarCollectionInfo");
		CreateFileAtPersistentDataPath ("GameTips");
		CreateFileAtPersistentDataPath ("Performance");
		CreateFileAtPersistentDataPath ("BodyParts");
		CreateFileAtPersistentDataPath ("Visuals");
		CreateCarFileAtPersistentDataPath ("Audi");
		CreateCarFileAtPersistentDataPath ("Aventador");
		CreateCarFileAtPersistentDataPath ("Camaro");
		CreateCarFileAtPersistentDataPath ("Corvette");
		CreateCarFileAtPersistentDataPath ("M3Coupe");
		CreateCarFileAtPersistentDataPath ("Marussia");
		CreateCarFileAtPersistentDataPath ("Merc");
		CreateCarFileAtPersistentDataPath ("Mustang_Boss");
		CreateCarFileAtPersistentDataPath ("McLaren");
		CreateCarFileAtPersistentDataPath ("Porsche");
		// The chapter info file is seeded only when Game.loadTrackFromBuildSetting is set;
		// otherwise no ChapterInfo.txt is written here.
		if (Game.loadTrackFromBuildSetting) {
			CreateDummyChapterInfoAtPersistentDataPath ("ChapterInfo");
		}
	}

	/// <summary>
	/// Expects a TextAsset holding JSON under Resources/GameJSONData with this exact name, because
	/// the result is cast and then parsed.
	/// </summary>
	private JSONNode ReadFileIntoNode (string file)
	{
			TextAsset assetFile = (TextAsset) Resources.Load ("GameJSONData/" + file);
			return JSONNode.Parse(assetFile.ToString());
	}

	private void CreateFileAtPersistentDataPath (string file)
	{
		JSONNode node;
		string path = Application.persistentDataPath + "/" + file + ".json";

		// Only missing files are seeded, so a second launch leaves whatever earlier runs wrote in
		// place.
		if (!File.Exists(path)) {
						
			node = ReadFileIntoNode (file);

			using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate))
			{
				using (StreamWriter writer = new StreamWriter(fs))
				{
					// Writes the text form of the parsed node rather than the raw asset text.
					writer.Write(node.ToString());
					writer.Close ();
				}
				fs.Close ();
			}
		} else {
			//never modify the user's files
		}
	}

	/// <summary>
	/// Car setups are read from the Mobile subfolder of GameJSONData and returned unparsed.
	/// </summary>
	private string ReadCarSetupToString (string file)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("GameJSONData/Mobile/" + file);
		return assetFile.text;
	}

	private void CreateCarFileAtPersistentDataPath(string file)
	{
		string path = Application.persistentDataPath + "/" + file + ".txt";
		
		if (!File.Exists (path)) {
						
			string configString = ReadCarSetupToString (file);
			
			using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate)) {
				using (StreamWriter writer = new StreamWriter (fs)) {
					writer.Write (configString);
					writer.Close ();
				}
				fs.Close ();
			}
		}
    }

	private string ReadChapterInfoString (string file)
	{
		TextAsset assetFile = (TextAsset) Resources.Load ("GameJSONData/" + file);
		return assetFile.text;
	}
	
	private void CreateDummyChapterInfoAtPersistentDataPath (string file)
	{
		string path = Application.persistentDataPath + "/" + file + ".txt";
		
		if (!File.Exists (path)) {
			
			string configString = ReadChapterInfoString (file);
			
			using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate)) {
				using (StreamWriter writer = new StreamWriter (fs)) {
					writer.Write (configString);
					writer.Close ();
				}
				fs.Close ();
			}
		}
	}
}
