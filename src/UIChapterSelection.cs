/*
 * Builds a scrollable row of chapter panels from a prefab and labels each one from the locally
 * held chapter asset bundle data. Start disables the wrap layout, finds the JSON manager and
 * creates the panels. LookforNewContent can also trigger creation when the chapter data request
 * answers, first raising the stored chapter count if more bundle entries than chapter nodes are
 * listed. The chaptersCreated flag keeps the panels from being built twice. Panels past the local
 * bundle count show a lock, and chapter images are read as PNG files from persistent storage.
 */
using System;
using UnityEngine;

public class UIChapterSelection : MonoBehaviour 
{
	/// <summary>
	/// Horizontal world-space step between panels: the first panel sits one step right of the
	/// container, the second two steps, and so on.
	/// </summary>
	private const float CHAPTERPANELOFFSET = 0.4f;
	
	public GameObject chapterPrefab;
	public GameObject chapterUIPanel;
	public Camera uiCam;
	public GameObject WrapContent;
	
	private GameObject[] chapters;
	private JSONReaderWriter jManager;
	private UIDragScrollView uiDragUIScrollView;
	private UIScrollView uiScrollView;
	private bool  newChapterDataAvailable;
	private bool chaptersCreated;
	void OnDestroy()
	{
		chapterPrefab=null;
		UnityEngine.Resources.UnloadAsset(chapterPrefab);
	}
	// Use this for initialization
	void Start () 
	{
		WrapContent.GetComponent<UIWrapContent>().enabled = false;
		jManager=GameObject.Find("JSONManager").GetComponent<JSONReaderWriter>();
		uiDragUIScrollView=chapterPrefab.GetComponent<UIDragScrollView>();
		uiScrollView=chapterUIPanel.GetComponent<UIScrollView>();
		
		
		if(!chaptersCreated) InitChapters();
	}
	
	private void InitChapters()
	{
		// At least five slots are made so locked panels fill the row: a count of 3 gives 5 panels,
		// a count of 8 gives 8.
		chapters=new GameObject[PreferenceManager.chapterCount<=5?5:PreferenceManager.chapterCount];
		SetupChapterPanels();

	}
	 
	public  void LookforNewContent(JSONReaderWriter jInstance)
	{
		// Unsubscribes itself first, so each subscription handles only one response.
		jManager.chapterRequestDelegate-=LookforNewContent;
		// More bundle entries than chapter nodes raises the stored chapter count before
		// InitChapters sizes the array from it.
		if(jInstance.jChapterNode.Count<jInstance.chapterABDataHolder.Length)
		{
			PreferenceManager.chapterCount = jInstance.chapterABDataHolder.Length;
			newChapterDataAvailable=true;
			ShowNewContentDialog();
		}
		if(newChapterDataAvailable){
			if(!chaptersCreated) InitChapters();
		}	
		else{
			if(!chaptersCreated) SetupChapterPanels();
		}
	}
	
	/// <summary>
	/// Initial chapter selection setup
	/// </summary>
	private void SetupChapterPanels()
	{
		float chapterOffset= CHAPTERPANELOFFSET;
		for(int i=0;i<chapters.Length;i++){
			chapters[i] = NGUITools.AddChild(WrapContent,chapterPrefab);
			// With the container at x = 2, panel 0 lands at 2.4 and panel 1 at 2.8.
			chapters[i].transform.position=new Vector3((chapterUIPanel.transform.position.x+chapterOffset),chapterUIPanel.transform.position.y,chapterUIPanel.transform.position.z);
			chapterOffset+=CHAPTERPANELOFFSET;
			chapters[i].GetComponent<UIDragScrollView>().scrollView=uiScrollView;
			// Chapter numbers are one-based while the array index is zero-based.
			chapters[i].GetComponent<Chapter>().chapterNo=i+1;
			// Button clicks on every panel are sent to this object.
			chapters[i].gameObject.GetComponent<UIButtonMessage>().target=this.gameObject;
			UpdateChapterData(chapters[i],i);
		}
		// The layout is re-enabled only after every panel exists, and the flag then blocks any
		// later rebuild.
		WrapContent.GetComponent<UIWrapContent>().enabled = true;
		chaptersCreated=true;
	}
	
	/// <summary>
	/// Sets the chapter name, number and image on this Game Object; if the chapter isnt available locally a lock is shown instead
	/// </summary>
	private void UpdateChapterData(GameObject chapterGO,int chapterNO)
	{
		int localChapterCount=jManager.LocalChapterABDataHolder.Length;
		Chapter chapter=chapterGO.GetComponent<Chapter>();
		UISprite chapterPanelSprite=chapterGO.GetComponent<UISprite>();
		chapter.chapterTexture.gameObject.SetActive(false);
		// Indices below the local bundle count get a name, an image if one is found, and a number;
		// the rest get a lock, a "Coming Soon" label and a disabled button.
		if(chapterNO<chapters.Length)
		{
			if(chapterNO<localChapterCount)
			{
				chapter.lockSprite.gameObject.SetActive(false);
				chapter.chapterName.text=jManager.LocalChapterABDataHolder[chapterNO].AssetBundleName;
				if(LoadChapterPNG(jManager.LocalChapterABDataHolder[chapterNO].AssetBundleName)==null){
					chapter.chapterTexture.gameObject.SetActive(false);
				}
				else{
					chapter.chapterTexture.mainTexture=LoadChapterPNG(jManager.LocalChapterABDataHolder[chapterNO].AssetBundleName);
					chapter.chapterTexture.gameObject.SetActive(true);
					chapterPanelSprite.color=Color.grey;
				}
			}else{
				chapter.lockSprite.gameObject.SetActive(true);
				chapter.chapterName.text="Coming Soon";
				chapter.chapterName.color=Color.grey;
				chapterPanelSprite.color=Color.gray;
				chapterGO.GetComponent<UIButtonMessage>().enabled=false;
				
			}		
		}else{
			if(chapterNO<localChapterCount)
			{
				chapter.chapterName.text=jManager.LocalChapterABDataHolder[chapterNO-1].AssetBundleName;
			}else{
				chapter.lockSprite.gameObject.SetActive(true);
				chapter.chapterName.text="Coming Soon";
			}	
		}
		
		
		
		if(chapterNO<chapters.Length)
		{
			if(chapterNO<localChapterCount)
			{
				// The shown number is the index plus one, so index 0 reads 1.
				chapter.chapterNumber.text=(chapterNO+1).ToString();
			}else{
				
				chapter.chapterNumber.text=string.Empty;
			}
			
			
		}else{
			
			if(chapterNO<localChapterCount){
				chapter.chapterNumber.text=chapterNO.ToString();
				
			}else{
				chapter.chapterNumber.text=string.Empty;
				
			}
		}
		// Redraws the panel after its child widgets changed.
		chapterUIPanel.GetComponent<UIPanel>().Refresh();
	}
	
	private void ShowNewContentDialog()
	{
		
	}
	
	private void ScaleCurrentObjectUp()
	{
		float scaleUp=1.0f;
		GameObject centeredObject= chapterUIPanel.GetComponent<UICenterOnChild>().centeredObject;
		centeredObject.transform.localScale=new Vector3(centeredObject.transform.localScale.x*scaleUp,centeredObject.transform.localScale.y*scaleUp,centeredObject.transform.localScale.z);
	}
	
	public  void LoadLevelSelection(GameObject go)
	{
		// Hands the clicked chapter object to the shared UI manager.
		UIManager.instance.LoadLevelSelection(go);
	}
	
	public Texture2D LoadChapterPNG(string chapterName) {
		
		// Spaces are removed from the bundle name, so "Chapter One" maps to ChapterOne.png under
		// the persistent data path.
		string  fullPath = Application.persistentDataPath +"/"+ chapterName.Replace(" ",string.Empty)+".png";
		// With no file, null is returned and the chapter image stays hidden.
		if(!System.IO.File.Exists(fullPath))
			return null; 
		
		System.IO.FileStream fileStream = new System.IO.FileStream(fullPath, System.IO.FileMode.Open);
		System.IO.BinaryReader bin = new System.IO.BinaryReader(fileStream);
		
		byte[] bytes = bin.ReadBytes((int)fileStream.Length);
		
		Texture2D  texture;
		// LoadImage resizes the texture to the decoded image, so the 256 by 512 starting size is
		// replaced.
		texture = new Texture2D(256, 512); // Create a dummy texture into which we can load the image  
		texture.LoadImage(bytes);   // Actually load the texture  
		texture.Apply();
		fileStream.Close(); 
		return texture;
	}
}
