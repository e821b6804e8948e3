/*
 * Loads assets from Resources using paths normalised by GetPath, either at once or through a
 * coroutine that hands the asset to a callback. The coroutines run on a hidden GameObject created
 * on first use by Ins.
 */
using UnityEngine;
using System;
using System.Collections;

public class ResourcesManager : MonoBehaviour
{
    static ResourcesManager _ins;

    public static T Load<T>(string path) where T : UnityEngine.Object, new()
    {
        return Resources.Load<T>(GetPath(path));
    }

    public static IEnumerator LoadCoroutine<T>(string path, Action<T> action) where T : UnityEngine.Object, new()
    {
        var req = Resources.LoadAsync<T>(GetPath(path));
        // The callback receives null if nothing loads or the asset is not of type T.
        yield return req;
        action(req.asset as T);
    }

    public static void LoadAsync<T>(string path, Action<T> action) where T : UnityEngine.Object, new()
    {
        Ins.StartCoroutine(LoadCoroutine<T>(path, action));
    }

    private static readonly string prePath = "Assets/Resources/";
    private static readonly string targetPath = "Temp/{0}";

    /// <summary>
    /// Example: Assets/Resources/Movies/clip.mp4 loses the prefix (matched case-insensitively),
    /// gains Temp/, and drops everything from the last dot, giving Temp/Movies/clip.
    /// </summary>
    static string GetPath(string path)
    {
        if (path.StartsWith(prePath, true, null))
        {
            path = path.Substring(prePath.Length);
        }
        if (!path.StartsWith("Temp/", true, null))
        {
            path = string.Format(targetPath, path);
        }
        int index = path.LastIndexOf(".");
        if (index != -1)
        {
            path = path.Remove(index);
        }
        return path;
    }
    static ResourcesManager Ins
    {
        get
        {
            if (null == _ins)
            {
                var obj = new GameObject("_ResourcesManager");
                _ins = obj.AddComponent<ResourcesManager>();
            }
            return _ins;
        }
    }

    void Start()
    {
    }
}
