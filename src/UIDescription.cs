/*
 * Detail panel for one item. RefreshUI fills the name, description and icon children and remembers
 * the item. The play button loads a scene chosen by INotifier.mainType, and the collect button
 * posts the item's Id as JSON. Start shows INotifier.playingData, while ImageChannelTrigger calls
 * RefreshUI directly when a button is picked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIDescription : IUIBase {
    IData m_data;
	// Use this for initialization
	void Start () {
        RefreshUI(INotifier.playingData);
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void RefreshUI(IData data)
    {
        if (null == data) {
            Debug.Log("Data is null");
            return;
        }
        // SendHistoryMsg reads m_data, so the collect button needs a successful RefreshUI first.
        m_data = data;
        transform.FindChild("DescObj/Name").GetComponent<Text>().text = data.Name;
        transform.FindChild("DescObj/Desc").GetComponent<Text>().text = data.Description;
        RawImage image = transform.FindChild("DescObj/Icon").GetComponent<RawImage>();
        // The icon is set later by the request callback, while name and description update at
        // once.
        ImageManager.Request(WebTools.GetURL(data.ImagePath), (tex) =>
        {
            image.texture = tex;
        });

    }
    public void OnPlayButtonClick() {
        Debug.Log("PlayerButtonClick  Enter");
        // Only the exact mainType value quanjingshipin opens Scene_Play; any other value,
        // including null, opens Scene_FYT_02.
        if (INotifier.mainType == "quanjingshipin") {
            SceneManager.LoadNewScene("Scene_Play");
        }  else {
            SceneManager.LoadNewScene("Scene_FYT_02");
        }
    }

    public void OnCollectButtonClick() {
        StartCoroutine(SendHistoryMsg());
    }

    public IEnumerator SendHistoryMsg() {
        Debug.Log("SendHistoryMsg Enter");
        AddHistory msg = new AddHistory();
        msg.code = m_data.Id;
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("json",JsonUtility.ToJson(msg)); 
        Debug.Log("json===============: " + JsonUtility.ToJson(msg));
        using (UnityEngine.Networking.UnityWebRequest www = new UnityEngine.Networking.UnityWebRequest("http://api.vrportal.example/api/v1/history", "POST", new UnityEngine.Networking.DownloadHandlerBuffer(), new UnityEngine.Networking.UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(msg)))))
        {
            www.SetRequestHeader("cache-control", "no-cache");
            www.SetRequestHeader("content-type", "application/json");
            Debug.Log("       History       Send");
            yield return www.Send();
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                yield break;
            }
            Debug.Log(" www.downloadHandler: " + www.downloadHandler.text);
        }
    }
}
