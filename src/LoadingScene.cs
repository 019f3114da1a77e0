/*
 * Runs the loading screen between garage and race: from the garage it opens the selected chapter's
 * track with the HUD scene added on top, and from a race it sets the state back to garage, leaves
 * the online room when needed and loads the garage. A second coroutine cycles four loader sprites
 * while this object runs.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour {
	private string chapterToLoad;
	private AsyncOperation async;
	public UIRoot uiRoot;
	public UISlider uiSlider;
	public UISprite loader1;
	public UISprite loader2;
	public UISprite loader3;
	public UISprite loader4;
	[HideInInspector]
	public WWW www;
	[HideInInspector]
	public AssetBundle bundle;

	JSONReaderWriter jManager;
    // Use this for initialization
	void Start () {
		jManager = GameObject.Find("JSONManager").GetComponent<JSONReaderWriter>();
		StartCoroutine("CreateChapterStringAndLoadChapter");
		StartCoroutine("TweenLoader");
	}

	IEnumerator CreateChapterStringAndLoadChapter()
	{
		Debug.Log("Game State At LoadingScene : "+GlobalManager.instance.m_eGameState);
		if(GlobalManager.instance.m_eGameState == EGameState.Garage)
		{
			Debug.Log("Loading Track");
			// Chapter numbers start at 1 and the JSON chapter list at 0, so chapter 3 reads entry
			// 2 and loads Track_3.
			int chapterNumber =  PreferenceManager.selectedChapter;
			chapterToLoad = "Track_"+chapterNumber;
			string url = (string) jManager.jChapterNode[chapterNumber-1]["ChapterURL"];
			int version = jManager.jChapterNode[chapterNumber-1]["version"].AsInt;
			// Unless the track is built into the player, its asset bundle is fetched by URL and
			// version through Unity's cache, so a new version number forces a new download.
			if(!Game.loadTrackFromBuildSetting)
			{
				while (!Caching.ready)
					yield return null;

				using (www = WWW.LoadFromCacheOrDownload (url, version))
				{
					yield return www;
					bundle = www.assetBundle; //assign the file references while the track is being loaded.
					
					async = Application.LoadLevelAsync(chapterToLoad);
					Application.LoadLevelAdditiveAsync("GameSceneHUD");
					
					// The slider follows the load's progress, with the coroutine yielding once per
					// frame.
					while(!async.isDone)
					{
						uiSlider.value = async.progress;
						yield return null;
					}
				}

			}
			else{

				async = Application.LoadLevelAsync(chapterToLoad);
				Application.LoadLevelAdditiveAsync("GameSceneHUD");

			}
		}
		else if(GlobalManager.instance.m_eGameState == EGameState.InGame)
		{
			Debug.Log("Loading Garage");
			// The state is set to Garage before the load, so the next pass through this scene
			// takes the track branch.
			GlobalManager.instance.SetGameState(EGameState.Garage);

			if(GlobalManager.instance.m_eGameMode == EGameMode.OnlineMultiplayer && !PhotonManager.SharedInstance.m_DisConnectedFromPhoton){
				PhotonManager.SharedInstance.DisconnectFromPhoton();
				PhotonManager.SharedInstance.m_DisConnectedFromPhoton = true;
				PhotonManager.SharedInstance.m_onJoinedRoomCalled = false;
				
			}
			Application.LoadLevel("Garage");
		}
	}

	/// <summary>
	/// Shows each sprite alone for half a second, then restarts itself, giving a two second loop.
	/// </summary>
	IEnumerator TweenLoader()
	{
		loader1.gameObject.SetActive(true);
		loader2.gameObject.SetActive(false);
		loader3.gameObject.SetActive(false);
		loader4.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		loader2.gameObject.SetActive(true);
		loader1.gameObject.SetActive(false);
		loader3.gameObject.SetActive(false);
		loader4.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		loader3.gameObject.SetActive(true);
		loader1.gameObject.SetActive(false);
		loader2.gameObject.SetActive(false);
		loader4.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		loader4.gameObject.SetActive(true);
		loader1.gameObject.SetActive(false);
		loader2.gameObject.SetActive(false);
		loader3.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine("TweenLoader");
	}
}
