/*
 * Coordinates scene switches through a lazily created manager object that runs the loading
 * coroutines. Each switch creates a SubScene named after the target, waits for its loading
 * coroutine, makes it current and only then starts releasing the previous one, so old content
 * stays until the new content has loaded.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour
{
    static SubScene current;
    static SceneManager _ins;

    static SceneManager Ins
    {
        get 
        {
            if (null == _ins)
            {
                GameObject go = new GameObject("_SceneManager");
                _ins = go.AddComponent<SceneManager>();
            }
            return _ins; 
        }
    }

    void Start()
    {
        // Keeps the manager object, and so the coroutines it runs, alive across Unity scene loads.
        DontDestroyOnLoad(Ins.gameObject);
    }

    void Update()
    {
    }

    public static void Load(string name)
    {
        Debug.Log("LoadScene  Name:" + name);
        Ins.StartCoroutine(LoadAsync(name));
    }

    static IEnumerator LoadAsync(string name)
    {
        SubScene newScene = SubScene.Create(name);
        yield return Ins.StartCoroutine(newScene.Load());
        
        SubScene preScene = current;
        current = newScene;

        if (null != preScene)
        {
            Ins.StartCoroutine(preScene.Release());
        }
    }

    public static void LoadNewScene(string name)
    {
        GameObject mainObj = GameObject.Find("Main");
        if (null != mainObj)
        {
            Debug.Log("Main Get!");
            // Main is kept across the Unity scene load so SubScene.LoadNew can still find
            // Main/Head afterwards.
            DontDestroyOnLoad(mainObj);
        }
        Ins.StartCoroutine(LoadNewSceneAsync(name));
    }

    public static IEnumerator LoadNewSceneAsync(string name)
    {
        Debug.Log("LoadNewSceneAsync Enter----------name:" + name);
        SubScene newScene = SubScene.Create(name);
        yield return Ins.StartCoroutine(newScene.LoadNew(name));
        
        SubScene preScene = current;
        current = newScene;

        if (null != preScene )
        {
            Debug.Log("perScene Name:" + preScene.name);
            Ins.StartCoroutine(preScene.Release());
        }
    }
}
