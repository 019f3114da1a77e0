/*
 * Clears the asset bundle cache on start, then a coroutine downloads the track bundle, waits for
 * it, keeps the loaded bundle and loads the scene named "Track_1".
 */
using System.Collections;
using System;
using UnityEngine;

public class AbTest : MonoBehaviour {
	private WWW www;
	private AssetBundle bundle;
	private AsyncOperation async;
	
	void Start ()
	{	
		 Caching.CleanCache();
		 StartCoroutine("StartDownload");
	}
	 IEnumerator StartDownload()
     {
		
		// Version 1 selects the cached copy, but the cache was just cleared in Start, so each run
		// downloads again.
		using (www = WWW.LoadFromCacheOrDownload("http://downloads.example/wpassetbundle/Track_1.unity3d", 1))
         {		Debug.Log("Progress....  : " + www.progress);
			
			yield return www;
			if (www.error != null)
				Debug.LogError("Track bundle download failed: " + www.error);
			
			   bundle = www.assetBundle;
				Application.LoadLevel("Track_1");
         }
     }
}
