using UnityEngine;
using System.IO;
using SimpleJSON;

/// <summary>
/// Reads ChapterInfo (the copy in persistentDataPath, else the bundled one) into jChapterNode and
/// the chapters' asset bundle names; survives level loads.
/// </summary>
public class JSONReaderWriter : MonoBehaviour {
	public JSONNode jChapterNode;
	public ChapterABData[] LocalChapterABDataHolder = new ChapterABData[0];
	public ChapterABData[] chapterABDataHolder = new ChapterABData[0];
	public event ChapterRequestHandler chapterRequestDelegate;

	static JSONReaderWriter instance;

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (instance != this) {
			Destroy(gameObject);
		}
		ReadChapterInfo();
	}

	void ReadChapterInfo() {
		string path = Application.persistentDataPath + "/ChapterInfo.txt";
		string text = File.Exists(path) ? File.ReadAllText(path) : ((TextAsset)Resources.Load("GameJSONData/ChapterInfo")).text;
		jChapterNode = JSON.Parse(text);

		LocalChapterABDataHolder = new ChapterABData[jChapterNode.Count];
		for (int i = 0; i < jChapterNode.Count; i++) {
			LocalChapterABDataHolder[i] = new ChapterABData();
			LocalChapterABDataHolder[i].AssetBundleName = (string)jChapterNode[i]["name"];
		}
		// No chapter server is reached: the known chapters are the local ones.
		chapterABDataHolder = LocalChapterABDataHolder;
	}
}
