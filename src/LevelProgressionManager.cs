/*
 * Loads LevelProgressionInfo.json from the persistent data path into a JSON tree on Awake. The
 * getters and setters read or change per-race fields keyed by race name. Setters only change the
 * tree in memory, and SaveLevelProgression writes the whole tree back to the same file. When the
 * file is absent, JProgressionInfo stays null.
 */
using UnityEngine;
using SimpleJSON;
using System.IO;

public class LevelProgressionManager : MonoBehaviour 
{
    [HideInInspector]
    public JSONNode JProgressionInfo;
    private string path;

    private void Awake()
    {
        JProgressionInfo = ReadFileIntoNode("LevelProgressionInfo");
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

        // For example, "LevelProgressionInfo" becomes the persistent data path followed by
        // "/LevelProgressionInfo.json".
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
            // Parsed only when the file exists; otherwise the method returns null.
            data = JSON.Parse(jsonString);
        }
        else
        {
        }
        return data;
    }

    #endregion
    #region Progression Data

    public string GetAIRacerCarNameForRace(int opponentNumber)
    {
        // The key is built from the selected level, so level 3 reads node "Race3" and then its
        // entry at opponentNumber.
        return (string)JProgressionInfo["Race" + PreferenceManager.selectedLevel][opponentNumber];
    }

    public bool IsRaceLocked(string raceName)
    {
        return JProgressionInfo[raceName]["locked"].AsBool;
    }

    public void SetRaceLockState(string raceName, bool state)
    {
        JProgressionInfo[raceName]["locked"].AsBool = state;
    }

    public float GetBestTime(string raceName)
    {
        return JProgressionInfo[raceName]["best"].AsFloat;
    }

    public string GetRaceType(string raceName)
    {
        return (string)JProgressionInfo[raceName]["type"];
    }

    public int GetCashEarned(string raceName)
    {
        return JProgressionInfo[raceName]["cash"].AsInt;
    }

    public int GetRespectEarned(string raceName)
    {
        return JProgressionInfo[raceName]["respect"].AsInt;
    }

    public string GetUnlockedCar(string raceName) 
    {
        return (string)JProgressionInfo[raceName]["unlockedcar"];
    }

    public int GetUnlockableCount(string raceName)
    {
        // The key is spelled "unloackables" and has to match the JSON exactly.
        return JProgressionInfo[raceName]["unloackables"].Count;
    }

    public string GetUnlockableAtIndex(string raceName,int index)
    {
        return (string)JProgressionInfo[raceName]["unloackables"][index];
    }
    
    public void SetBestTime(string raceName, float bestTime)
    {
        JProgressionInfo[raceName]["best"].AsFloat = bestTime;
    }
    #endregion

    #region Save Level Progression data
    public void SaveLevelProgression()
    {
        // Serialises the whole tree, including changes made through SetRaceLockState and
        // SetBestTime.
        string jsonString = JProgressionInfo.ToString();
        path = Application.persistentDataPath + "/LevelProgressionInfo.json";
        

        // FileMode.Create creates the file or truncates an existing one, so only the new text
        // remains.
        using (FileStream fileStream = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter streamWriter = new StreamWriter(fileStream))
            {
              

                streamWriter.Write(jsonString);
                streamWriter.Close();
            }
            fileStream.Close();
        }
    }
    #endregion
}
