using System.IO;
using UnityEngine;
using SimpleJSON;


public class GameTipsManager : MonoBehaviour
{
    [HideInInspector]
    public JSONNode JGameTip;
    private string path;
    public UILabel tipsLabel;

    /// <summary>
    /// Tips are read in Awake so they are in memory before Start picks one.
    /// </summary>
    private void Awake()
    {
        JGameTip = ReadFileIntoNode("GameTips");
    }

    private void Start()
    {
            tipsLabel.text = GetRandomTip();
    }

    #region Read new JSON file after deletion and Updates

    /// <summary>
    /// Read a json file into memory. 
    /// The variable "path" contains path to the file and "file" refers to just the name of the file without path.
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    private JSONNode ReadFileIntoNode(string file)
    {
        JSONNode data = null;
        string jsonString = null;

        // Reads only from persistent storage. A missing file leaves JGameTip null.
        path = Application.persistentDataPath + "/" + file + ".json";

        if (File.Exists(path))
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            {
               
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    jsonString = streamReader.ReadToEnd();
                    streamReader.Close();
                }
                fileStream.Close();
            }
            data = JSON.Parse(jsonString);
        }
        else
        {
            Debug.Log("Game Tips File Doesn't Exist");
           
        }
        return data;
    }

    #endregion

    public string GetRandomTip()
    {
        if (JGameTip == null)
            return string.Empty;
        // The int overload of Random.Range excludes the upper bound, so the index stays within 0
        // to Count - 1.
        int rand = Random.Range(0, JGameTip.Count);
        return (string)JGameTip[rand]; 
    }
}
