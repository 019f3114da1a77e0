/*
 * Persistent game-wide component that prepares the app at startup and answers progress questions.
 * Awake keeps the first instance across scenes, keeps the screen awake and initialises the Vungle
 * SDK. Start caches the persistent data path, applies the quality settings chosen by the static
 * isHD flag, and shows an interstitial one second later. The count methods read the "locked" flags
 * in the level progression and car collection JSON to give totals and a completion percentage.
 */
using UnityEngine;

public class Game : MonoBehaviour 
{
	#region Private Variable
    
    #endregion

    #region Public Variable
	public static Game instance;

	// cheat codes
	public static bool isGod = false;

	// colors
	public string[] colorHexValues;
    public static bool isHD = true;
    // level
    public LevelProgressionManager levelProgressionManager;
    public PlayerCarCollectionInfo playerCarCollectionInfo;

	// persistent data path
	public static string persistantDataPath = string.Empty;
	public static bool loadTrackFromBuildSetting = true;

	public static bool redirctToChapterSelection = false;
	public static bool redirctToCarCustomization= false;

	#endregion
	#region Mono Behaviour Functions

	void Awake() 
	{
		// The first Game is kept across scene loads and later copies are destroyed; Destroy is
		// deferred, so the lines after this block still run for each copy.
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if(instance != this)
		{
			Destroy(gameObject);
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Vungle.init("YOUR_VUNGLE_ANDROID_APP_ID","YOUR_VUNGLE_IOS_APP_ID");

    }

    #region Monobehaviour Functions

    private void Start()
    {
        persistantDataPath = Application.persistentDataPath;
        ToggleHDFeatures();

        if (isGod)
        {
            // With the isGod flag set, the balance is overwritten with this value on every Start.
            PreferenceManager.bankBalance = 99999999;
        }
        // Delayed by one second; ShowInterstitial does nothing when no AdmobAdManager instance
        // exists.
        Invoke("ShowInterstitial", 1f);
    }

    private void ShowInterstitial()
    {
        if(AdmobAdManager.instance)
        {
            AdmobAdManager.instance.ShowInterstitial();
        }
    }

	void OnApplicationPause(bool paused) 
	{
        if (!paused)
        {
            
        }
	}

    #endregion ------------------------

    private void ScaleDownRendering()
    {
    }

    public void ToggleHDFeatures()
    {
        // Low mode caps shader LOD at 100, turns fog off and drops one quality level without
        // expensive changes; each call in this mode drops one more level, and the HD branch does
        // not raise it back.
        if (!isHD)
        {
            Shader.globalMaximumLOD = 100;
            QualitySettings.antiAliasing = 0;
            QualitySettings.DecreaseLevel(false);
            RenderSettings.fog = false;
        }
        else
        {
            Shader.globalMaximumLOD = 200;
            QualitySettings.antiAliasing = 0;
            RenderSettings.fog = true;
        }
    }
    void log(string log)
    {
        Debug.Log(log);
    }
    public int GetCompletedRaceCount()
    {
        if (levelProgressionManager.JProgressionInfo == null)
            return 0;

        
        int completedRace = 0;
        for (int i = 0; i < levelProgressionManager.JProgressionInfo.Count; i++)
        {
            // A race counts as completed when its "locked" flag is false.
            if (levelProgressionManager.JProgressionInfo[i]["locked"].AsBool == false)
            {
                completedRace++;
            }
        }
        return completedRace;
    }

    public int GetTotalRaceCount()
    {
        if (levelProgressionManager.JProgressionInfo == null)
            return 0;
        
        return levelProgressionManager.JProgressionInfo.Count;
    }

    public int GameCompletionPercent()
    {
        int totalRaceCount = GetTotalRaceCount();
        if (totalRaceCount == 0)
            return 0;
        int completedRace = GetCompletedRaceCount();
        // Example: 3 unlocked of 8 races gives 37.5, which RoundToInt turns into 38; the zero
        // check above keeps this from dividing by zero.
        float completion = ((float)completedRace / (float)totalRaceCount) * 100;
        return Mathf.RoundToInt(completion);
    }

    public int GetUnlockedCarCount()
    {
        // A missing car list counts as zero cars rather than throwing.
        if (playerCarCollectionInfo.JCarCollectionList == null)
            return 0;
       
        int unlockedCarCount = 0;
        for (int i = 0; i < playerCarCollectionInfo.JCarCollectionList.Count; i++)
        {
            if (playerCarCollectionInfo.JCarCollectionList[i]["locked"].AsBool == false)
            {
                unlockedCarCount++;
            }
        }
        return unlockedCarCount;
    }

    public int GetTotalCarCount()
    {
        if (playerCarCollectionInfo.JCarCollectionList == null)
            return 0;
        return playerCarCollectionInfo.JCarCollectionList.Count;
    }
    #endregion
}
