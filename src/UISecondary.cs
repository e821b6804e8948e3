// File name:		UnityUISecondaryMenu.cs
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
/// <summary>
/// 3、播放界面点击详情按钮弹出控制列表，可能需要跳转页面、
/// </summary>
public class UISecondary : IUIBase
{
	/// <summary>
	/// Zero-based page index; requests start at item m_pageNum * m_perCount, so page 0 begins at
	/// the first video and page 2 at the 25th.
	/// </summary>
	private int m_pageNum;
	/// <summary>
	/// Set by ChangeTypeContent; paging and RefreshUI read INotifier.resourceList instead.
	/// </summary>
	public  List<Resource> m_resourceList;
	/// <summary>
	/// Slots per page and the request limit; each index below it is looked up as Button_(index+1)
	/// under Grid1, so that many buttons must exist.
	/// </summary>
	private int m_perCount = 12;
	/// <summary>
	/// Taken in Start, before the first SendCinemaMsg answer has arrived.
	/// </summary>
	private int m_maxCount = 1;

	private GameObject ShowObj;
	private GameObject	 HideObj;

	/// <summary>
	/// Cleared in OnDestroy only while it still points at the panel being destroyed.
	/// </summary>
	public static UISecondary Ins { get; private set; }

    private void Start()
    {
        Debug.Log("UISecondary Start");
        Ins = this;

        INotifier.NotifyList += OnNotify;
        m_mainType = "dianying";
        m_subType = string.Empty;
		// OnPlayButtonClicked reads the main type from INotifier, so it is set there as well, both
		// here and in ChangeMainType.
		INotifier.mainType = m_mainType;

        //Init data 
        m_pageNum = 0;

        // The coroutine runs only to its first yield here and redraws once a usable answer arrives
        // in a later frame, so the RefreshUI below draws whatever INotifier.resourceList already
        // holds.
        StartCoroutine(SendCinemaMsg());

        // GameObject.Find only finds active objects, so the description panel must be active in
        // the scene when this runs; it is hidden straight after.
        uiDes = GameObject.Find("Scene_VRCinema/Canvas2/UIDescription").gameObject;
        uiDes.SetActive(false);
        RefreshUI();
		m_maxCount = INotifier.resourceList.Count;

		HideObj  = transform.FindChild("Background/Mask/PageMain/GridHide").gameObject;

    }

	void OnDestroy() 
	{
		if(this == Ins)
		{
			Ins = null;
		}
		INotifier.NotifyList -= OnNotify;
	}

	public void SetElement(IData data ,int index)
	{

		Transform t;
	    UIData uiData;
		// Fills the slot as UILocal.SetElement does; null data clears it.
		t = transform.FindChild("Background/Mask/PageMain/Grid1/Button_" + (index + 1));
		uiData = t.GetComponent<UIData>();
		if (null == uiData)
		{
			uiData = t.gameObject.AddComponent<UIData>();
		}
		uiData.data = data;
		// The old poster is cleared at once so it does not stay visible while the new one
		// downloads.
		t.GetComponent<RawImage>().texture = null;
		t.FindChild("Text").GetComponent<Text>().text = null == data ? string.Empty : data.Name;
		if (null != data)
		{
			ImageManager.Request(WebTools.GetURL(data.ImagePath), (Texture2D tex) => {
				// Reference check: if the slot got another IData while this download ran, the late
				// texture is dropped.
				if (uiData.data == data) {
					t.GetComponent<RawImage>().texture = tex;
				}
			});
		}
	}

	/// <summary>
	/// 消息处理
	/// </summary>
	/// <param name="action">Action.</param>
	public void OnNotify(byte[] action)
	{
        Debug.Log("OnNotify Enter");
        // The payload is not read; any notification redraws the slots from INotifier.resourceList.
        RefreshUI();
	}
    /// <summary>
    /// 界面刷新函数 
    /// </summary>
    public void RefreshUI() 	
	{
        Debug.Log("UISecondary RefreshUI INotifier.resourceList Count: " + INotifier.resourceList.Count);

        // With an empty list, every slot keeps what it showed before.
        if (INotifier.resourceList.Count == 0)
        {
            Debug.Log("INotifier.resourceList.Count == 0");
            return;
        }


        // Fills m_perCount slots; slots past the end of a short page are cleared.
        for (int index = 0; index < m_perCount; ++index)
        {
            if (index >= INotifier.resourceList.Count)
            {
                SetElement(null, index);
                continue;
            }
            var item = INotifier.resourceList[index];

            if (item != null)
            {
				var t = transform.FindChild("Background/Mask/PageMain/Grid1/Button_" + (index + 1 )) ;

				// A new IData for each refresh lets the callback's reference check tell this
				// refresh apart from an earlier one.
				IData data = new IData();
				data.Id = item.id;
				data.Name = item.filename;
				data.ImagePath = item.poster_url;
				data.Description = item.description;
				// Both branches take item.url; ChangeTypeContent uses hls_url instead.
				if (m_mainType == "dianying") {
					data.DataPath = item.url;
				} else {
					data.DataPath = item.url;
				}

				if (null == t.GetComponent<UIData>())
				{
				   t.gameObject.AddComponent<UIData>();
				}

				// The slot is claimed before the download, so a callback from an older refresh that
				// finishes later finds it taken and leaves it.
				var uiData = t.GetComponent<UIData>();
				uiData.data = data;

				ImageManager.Request(WebTools.GetURL(item.poster_url), (Texture2D tex) => {
						// Nothing is reset beforehand, so the slot keeps its old picture and name
						// until this poster arrives, though UIData already holds the new item.
						if (t.GetComponent<UIData>().data == data) {
							t.GetComponent<RawImage>().texture = tex;
							t.FindChild("Text").GetComponent<Text>().text = data.Name;
						}
				});
			}
		}
	}

	public void ChangeTypeContent(List<Resource> list, string type)
	{
		// Clear empties the list object held so far; if list is that same object, it is emptied
		// too and the loop below then fills nothing.
		m_resourceList.Clear ();
		m_resourceList = list;
		m_pageNum = 1;

		for (int i = 0; i < m_perCount && i < list.Count; ++i) 
		{
			// item and t are declared inside the loop, so each callback keeps its own entry and
			// slot.
			var item = list[i];
			
			if (item != null) 
			{
				var t = transform.FindChild("Background/Mask/PageMain/Grid1/Button_" + (i + 1 )) ;
				
				// UIData is replaced only when the poster arrives, so until then a click still
				// gets the slot's previous item.
				ImageManager.Request(WebTools.GetURL(item.poster_url), (Texture2D tex) => {
					IData data = new IData();
					data.Name = item.filename;
					data.ImagePath = item.poster_url;
					data.Description = item.description;
					data.DataPath = item.hls_url;
					if (data !=null) 
					{
						var uiData = t.GetComponent<UIData>();
						if (null == uiData)
						{
							uiData = t.gameObject.AddComponent<UIData>();
						}
						uiData.data = data;
						
						if (t.GetComponent<UIData>().data == data) {
							t.GetComponent<RawImage>().texture = tex;
						}
						
						t.FindChild("Text").GetComponent<Text>().text = data.Name;
					}
				});
			}
		}
	
	}

	public void NextPage() 
	{
        Debug.Log(" NextPage Enter ");

		// The page number rises before the request; a failed or empty answer steps it back.
		m_pageNum++;
        Debug.Log("pageNum: " + m_pageNum);

		StartCoroutine(SendNextPage());
	}

	public void PrePage() 
	{

        Debug.Log(" PrePage Enter m_pageNum:" + m_pageNum );

		// Page 0 has nothing before it, so nothing happens there; from page 2 the request asks for
		// offset 12.
		if (m_pageNum < 1)
			return;

		m_pageNum--;

		StartCoroutine(SendPrePage());
	}


	public IEnumerator SendNextPage() 
	{
        
		Debug.Log("       SendNextPage       Enter");

		// For example, on page 3 the request asks for offset 36 and limit 12 in category
		// {m_mainType, m_subType}.
		GetVideos msg = new GetVideos ();

		msg.category = new string[] {m_mainType , m_subType };
		msg.offset = m_pageNum * m_perCount;
		msg.limit = m_perCount;
		msg.order = string.Empty;
		msg.desc  = false;
		


		Dictionary<string,string> form = new Dictionary<string,string>();
		form.Add("json", JsonUtility.ToJson(msg));

        using (UnityWebRequest www = new UnityWebRequest ("http://api.videoservice.example/api/v1/video/videos", "POST"))
        {
            www.SetRequestHeader("cache-control", "no-cache");
            www.SetRequestHeader("content-type", "application/json");
            www.downloadHandler = new DownloadHandlerBuffer();
            // The body is the GetVideos JSON sent as raw UTF-8 bytes, matching the content-type
            // header.
            www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(msg)));

            // On a network error, an empty or unparsable answer, or a page past the last, the old
            // list and page number stay as they are and nothing is redrawn.
            yield return www.Send();

            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                m_pageNum--;
                yield break;
            }

            var videos = JsonUtility.FromJson<VideoClass>(www.downloadHandler.text);
            if (videos == null || videos.resources.Length == 0)
            {
                Debug.Log(" videos is null ");
                m_pageNum--;
                yield break;
            }
            INotifier.resourceList.Clear();

            // A short answer fills fewer slots; RefreshUI clears the slots beyond it.
            for (int i = 0; i < videos.resources.Length; ++i)
            {
                var item = videos.resources[i];
                INotifier.resourceList.Add(item);
            }
        }

        RefreshUI();

	}

	public IEnumerator SendPrePage() 
	{
		// PrePage has already lowered m_pageNum, so the offset is that of the earlier page.
		GetVideos msg = new GetVideos ();
		msg.category = new string[] {m_mainType , m_subType };
		msg.offset = m_pageNum * m_perCount;
		msg.limit = m_perCount;
		msg.order = string.Empty;
		msg.desc  = false;
		
		Dictionary<string,string> form = new Dictionary<string,string>();
		form.Add("json", JsonUtility.ToJson(msg));
        using (UnityWebRequest www = new UnityWebRequest("http://api.videoservice.example/api/v1/video/videos", "POST"))
        {
            www.SetRequestHeader("cache-control", "no-cache");
            www.SetRequestHeader("content-type", "application/json");
            www.downloadHandler = new DownloadHandlerBuffer();
            www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(msg)));

            yield return www.Send();

            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                // Undoes PrePage's decrement, so a failed request leaves the page number where it
                // was.
                m_pageNum++;
                yield break;
            }

            var videos = JsonUtility.FromJson<VideoClass>(www.downloadHandler.text);
            // Unlike SendNextPage, an empty resources array is accepted here: the list is cleared
            // and RefreshUI returns early, so the old slots stay while m_pageNum has moved back.
            if (videos == null)
            {
                Debug.Log(" videos is null ");
                m_pageNum++;
                yield break;
            }

            INotifier.resourceList.Clear();

            for (int i = 0; i < videos.resources.Length; ++i)
            {
                var item = videos.resources[i];
                INotifier.resourceList.Add(item);
            }
        }
		RefreshUI();

	}

	/// <summary>
	/// First category element of every request; ChangeMainType sets it to the name of a
	/// SubButtonList child.
	/// </summary>
	public string m_mainType = "dianying";
	/// <summary>
	/// Second category element, sent as an empty string when no sub type is chosen.
	/// </summary>
	public string m_subType;

	public void OnTypeButtonClicked(string name) 
	{
		// A new sub type always restarts at page 0 and reloads; the main type is kept.
		m_pageNum = 0;
		m_subType = name;
		StartCoroutine(SendCinemaMsg());
	}


    public IEnumerator SendCinemaMsg()
    {
        Debug.Log("       SendCinemaMsg       Enter");

        GetVideos msg = new GetVideos();

        msg.category = new string[] { m_mainType, m_subType };
        // Offset counts items as paging does, so page 0 starts at the first video.
        msg.offset = m_pageNum * m_perCount;
        msg.limit = m_perCount;
        msg.order = string.Empty;
        msg.desc = false;

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("json", JsonUtility.ToJson(msg));
        using (UnityWebRequest www = new UnityWebRequest("http://api.videoservice.example/api/v1/video/videos", "POST"))
        {
            www.SetRequestHeader("cache-control", "no-cache");
            www.SetRequestHeader("content-type", "application/json");
            www.downloadHandler = new DownloadHandlerBuffer();
            www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(msg)));

            yield return www.Send();

            // A failure here changes no page number, since Start and OnTypeButtonClicked set it to
            // 0 beforehand.
            if (!String.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                yield break;
            }

            var videos = JsonUtility.FromJson<VideoClass>(www.downloadHandler.text);
            if (videos == null)
            {
                Debug.Log(" videos is null ");
                yield break;
            }
            INotifier.resourceList.Clear();

            Debug.Log("   code: " + videos.code + " msg:" + videos.msg);
            for (int i = 0; i < videos.resources.Length; ++i)
            {
                var item = videos.resources[i];
                INotifier.resourceList.Add(item);
            }
        }

        RefreshUI();

    }

	public void ChangeMainType(string name) 
	{
		Debug.Log("Change Main Type:" + name);
		
		// name must match a child of SubButtonList: every child is hidden and only that one is
		// shown again.
		gameObject.transform.FindChild("Background/SubButtonList").gameObject.SetActive(true);
		for (int i = 0; i < gameObject.transform.FindChild("Background/SubButtonList").GetChildCount(); ++i) {
			gameObject.transform.FindChild("Background/SubButtonList").GetChild(i).gameObject.SetActive(false);
		}
		gameObject.transform.FindChild("Background/SubButtonList/" + name).gameObject.SetActive(true);

		m_mainType = name;// "dianying"  "quanjingshipin"
		INotifier.mainType = m_mainType;
		m_subType = string.Empty;
		// Reloads the first page of the new main type with no sub type.
		OnTypeButtonClicked(string.Empty);
	}

	public void ChangeSubType(string name) 
	{
        m_subType = name;

		OnTypeButtonClicked (name);
		Debug.Log("   Sub  Msg   Send! ");
	}

	/// <summary>
	/// Found and hidden in Start; OnMovieClick shows it and OnCloseButtonClicked hides it.
	/// </summary>
	public GameObject uiDes;

	public void OnMovieClick(GameObject obj)
	{

		// Shown before the check, so without a UIData on obj the panel opens with its last
		// contents.
		uiDes.SetActive(true);
		Debug.Log("OnMovieClick " + gameObject.name);

		var uidata = obj.GetComponent<UIData>();
		if (null != uidata)
		{
			// This only logs; the item is stored and shown either way.
			if (null == UIManager.Ins)
			{
				Debug.Log("UIManager Ins is null");
			}

			// The chosen item is kept in INotifier.playingData; OnPlayButtonClicked itself only
			// picks the scene.
			INotifier.playingData = uidata.data;
			ShowUIDescription(uidata.data);
		}
		else
		{
			Debug.Log("Data is null !   ObjName:  " + gameObject.name);
		}
	}

	public void ShowUIDescription(IData data)
	{
		if (data == null)
		{
			Debug.Log("Data is null");
			return ;
		}

		// Text changes at once; the icon keeps its previous texture until the download completes.
		uiDes.transform.FindChild("DescObj/Name").GetComponent<Text>().text = data.Name;
		uiDes.transform.FindChild("DescObj/Desc").GetComponent<Text>().text = data.Description;

		RawImage icon = uiDes.transform.FindChild("DescObj/Icon").GetComponent<RawImage>();
		ImageManager.Request(WebTools.GetURL(data.ImagePath), (Texture2D tex) => {
				icon.texture = tex;
		});
	}

	public void OnPlayButtonClicked()
	{
		Debug.Log("PlayerButtonClick  Enter");
		
		// Only "quanjingshipin" loads Scene_Play; any other main type, including "dianying", loads
		// Scene_FYT_02.
		if (INotifier.mainType == "quanjingshipin")
		{
			SceneManager.LoadNewScene("Scene_Play");
		}
		else 
		{
            SceneManager.LoadNewScene("Scene_FYT_02");
		}
	}

	public void OnCloseButtonClicked()
	{
		uiDes.SetActive(false);
	}

   
	public float moveSize = 7.12f;
	bool m_showGrid = true;



}
