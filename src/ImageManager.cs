/*
 * Loads textures by URL and shares them through a reference-counted static cache. A request is
 * served from the cache, else from a saved copy under the persistent data folder, else by
 * downloading and saving that copy. Release finds the entry by the texture's name, so that name
 * must stay equal to the URL. A coroutine on the lazily created manager object destroys unused
 * entries one at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class ImageManager : MonoBehaviour
{
    static ImageManager _ins;
    static readonly string ImagePath = "{0}/Image/{1}{2}";

    /// <summary>
    /// Pairs a cached texture with counters: usingCount rises on each Get and falls on each
    /// Release, while usedCount only ever rises.
    /// </summary>
    private class _TexInfo
    {
        Texture2D texture;
        public int usingCount { get; private set; }
        public int usedCount { get; private set; }

        public _TexInfo(Texture2D tex, string url)
        {
            texture = tex;
            texture.name = url;
        }

        public Texture2D Get()
        {
            usingCount++;
            usedCount++;
            return texture;
        }

        public void Release()
        {
            usingCount--;
        }
    }

    // The url, texture info
    static Dictionary<string, _TexInfo> m_dict = new Dictionary<string, _TexInfo>();
	
	// The time of collect.
    static int collectTime = 10;

	public static void Request(string url, Action<Texture2D> callback)
    {
        Ins.StartCoroutine(Request_impl(url, callback));
    }

    public static void Release(Texture tex)
    {
        _TexInfo info = null;
        if (m_dict.TryGetValue(tex.name, out info))
        {
            info.Release();
			Debug.LogFormat("Release [{0}]", tex.name);
        }
        else
        {
            // Textures that did not come from the cache are destroyed at once instead of being
            // counted.
            Destroy(tex);
            Debug.LogWarningFormat("Can not find [{0}] in image manager, destroy it now", tex.name);
        }

        // Resetting to 10 makes the next idle collection wait 11 seconds, since Collect adds one
        // before clamping.
        collectTime = 10;
    }

    static IEnumerator Request_impl(string url, Action<Texture2D> action)
    {
        // An empty URL ends the request without invoking the callback at all.
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogWarning("url is null");
            yield break;
        }

        _TexInfo texInfo = null;
        if (m_dict.TryGetValue(url, out texInfo))
        {
            action(texInfo.Get());
        }
        else
        {
            string ext = Path.GetExtension(url);
            string fileName = HashTools.GenMD5String(url);
            // For a URL ending in .png this gives persistentDataPath/Image/ followed by 32 hex
            // characters and .png.
            string path = string.Format(ImagePath, Application.persistentDataPath, fileName, ext);

            if (File.Exists(path))
            {
                WWW request = new WWW("file:///" + path);
                yield return request;
                // A request for the same URL that finished first has already cached it.
                if (!m_dict.TryGetValue(url, out texInfo))
                {
                    texInfo = new _TexInfo(request.texture, url);
                    m_dict.Add(url, texInfo);
                }
                action(texInfo.Get());
            }
            else
            {
                // Spaces are escaped only for the download; the cache key and the saved file name
                // still use the raw URL.
                WWW request = new WWW(url.Replace(" ", "%20"));
                yield return request;
                if (!string.IsNullOrEmpty(request.error))
                {
                    Debug.LogWarning(request.error + " " + url);
                    action(null);
                    yield break;
                }

                Directory.CreateDirectory(Application.persistentDataPath + "/Image");
                File.WriteAllBytes(path, request.bytes);
                if (!m_dict.TryGetValue(url, out texInfo))
                {
                    texInfo = new _TexInfo(request.texture, url);
                    m_dict.Add(url, texInfo);
                }
                action(texInfo.Get());
            }
        }
    }

    static ImageManager Ins
    { 
        get
        {
            // First access creates a _ImageManager object carrying this component; its Start then
            // launches the Collect loop.
            if (null == _ins)
            {
                GameObject go = new GameObject("_ImageManager");
                _ins = go.AddComponent<ImageManager>();
            }

            return _ins;
        } 
        set
        {
            _ins = value;
        }
    }

    void Start()
    {
		StartCoroutine(Collect());
    }
	
    #region Collect Memory.

    static IEnumerator Collect()
    {
        bool removed = false;
        while (true)
        {
            foreach (var pair in m_dict)
            {
                if (pair.Value.usingCount == 0)
                {
                    // The break right after the removal stops the enumeration from continuing over
                    // a changed dictionary, so at most one texture is freed per pass.
                    m_dict.Remove(pair.Key);
                    removed = true;
                    Destroy(pair.Value.Get());
                    Debug.LogFormat("Destroy {0}", pair.Key);
                    break;
                }
            }

            if (removed)
            {
                removed = false;
                // After a removal the next pass runs at end of frame; the 0 clamps back up to 10
                // once a pass finds nothing to free.
                collectTime = 0;
                yield return new WaitForEndOfFrame();
            }
            else
            {
                collectTime = Mathf.Clamp(collectTime + 1, 10, 30);
                yield return new WaitForSeconds(collectTime);
            }
        }
    }

    public static void ForceCollect()
    {
        Ins.StartCoroutine(ForceCollect_impl());
    }

    static IEnumerator ForceCollect_impl()
    {
        Debug.Log("Force collect textures memory");
        bool removed = false;
        // Unlike Collect, this checks every frame until exactly one unused entry is destroyed,
        // then ends; it keeps polling while every texture is still in use.
        while (!removed)
        {
            foreach (var pair in m_dict)
            {
                if (pair.Value.usingCount == 0)
                {
                    m_dict.Remove(pair.Key);
                    removed = true;
                    Destroy(pair.Value.Get());
                    Debug.LogFormat("Destroy {0}", pair.Key);
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    #endregion
}
