/*
 * At start-up, fetches an image list as JSON from a local HTTP server and gives one entry to each
 * child of parent. The picture is downloaded through ImageManager and goes on the child's
 * RawImage, and the name goes on the Text of its first child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TestShowImages : MonoBehaviour {

	[System.Serializable]
	public class ImageInfo
	{
		public string Name;
		public string Path;
	}

	public class ImageJson
	{
		public ImageInfo[] Image;
	}

	public GameObject parent = null;
	// Use this for initialization
	void Start () {
		StartCoroutine (Request ());

	}

    // Update is called once per frame
    void Update () {
	
	}

	private IEnumerator Request()
	{
		var www = new WWW ("http://127.0.0.1:8123/json/images.json");
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning(www.error);
			yield break;
		}
		
		Debug.Log (www.text);
		// The JSON must be an object with an Image array whose items have Name and Path fields.
		var imageList = JsonUtility.FromJson<ImageJson> (www.text);

		int index = 0;
		// Child i takes image entry i; children past the last entry get none.
		foreach(Transform child in parent.transform)
		{
			if (index >= imageList.Image.Length)
				break;
			ShowImage(child,imageList.Image[index].Path,imageList.Image[index].Name);
			index++;
		}
	}

	private void ShowImage(Transform image , string path , string name)
	{
		// Path is appended as it is, so it must begin with a slash.
		var url = "http://127.0.0.1:8123" + path;

		ImageManager.Request (url, (Texture2D tex) => 
		                      {
			image.GetComponent<RawImage>().texture = tex;
			// Names over 8 characters become 7 characters plus "...", so "Mountains" shows
			// "Mountai...".
			image.transform.GetChild(0).GetComponent<Text>().text = name.Length > 8 ? name.Substring(0,7)+"..." : name;
		});	
		
	}
}
