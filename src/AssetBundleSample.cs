/*
 * Downloads an asset bundle through Unity's cache, spawns its main asset and shows progress as a
 * percentage. Start clears the cache and runs the load coroutine, which sets the shared www field
 * that Update reads; until then Update shows nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleSample : MonoBehaviour
{
	public GUIText guitext;
	public Object Obj;
	private WWW www;

	private void Start()
	{
		// With the cache cleared on each start, LoadFromCacheOrDownload fetches the bundle again.
		Caching.CleanCache();

		string url ="https://downloads.example/bundles/Mustang.iphone.unity3d?dl=1&token_hash=YOUR_TOKEN_HASH";

		StartCoroutine(load(url,1));
		
	}

	
	
	private void Update()
	{
		if (www == null)
			return;
		int percent = (int)(www.progress * 100f);
		// At 100% the label is blanked.
		if (percent.ToString () != "100") {
			guitext.text = (percent).ToString() + "%";
		} else {
			guitext.text = string.Empty;
		}
	}


    IEnumerator load(string url , int version)
    {
        while (!Caching.ready)
            yield return null;

        // The PlayerPrefs key only decides whether this message is logged.
        if (!PlayerPrefs.HasKey(url))
        {
            Debug.Log("Downloading.......");
        }
            www = WWW.LoadFromCacheOrDownload(url, version);
            yield return www;
		Debug.Log(" Loaded ");


        // Throwing ends the coroutine before the bundle is touched.
        if (www.error != null)
        {
            // some error handling here!
            throw new System.Exception("WWW download had an error: " + www.error);
        }

        AssetBundle assetBundle = www.assetBundle;
		
		 AssetBundleRequest request = assetBundle.LoadAsync("myObject", typeof(GameObject));
            yield return request;
		 if (request.isDone == true)
		 {
		 // The spawned object is the bundle's main asset, not the request's result.
		 GameObject CarObj = assetBundle.mainAsset as GameObject;
        	
			Object.Instantiate(CarObj);
		Debug.Log("................................. CarObj "+CarObj.name);
		  	
		 PlayerPrefs.SetString(url , "true");
            PlayerPrefs.Save();
		 }

        // With false, objects already loaded from the bundle stay in memory.
        assetBundle.Unload(false); // free the memory
    }
}
