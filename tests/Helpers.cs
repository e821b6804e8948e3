using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine, with the video service running on 127.0.0.1:8123.</summary>
public abstract class EngineTest
{
    static EngineTest()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8123");
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid());
        VideoService.Start(Path.Combine(AppContext.BaseDirectory, "data"), 8123);
    }

    protected EngineTest()
    {
        Engine.Reset();
        INotifier.resourceList.Clear();
        INotifier.localList.Clear();
        INotifier.playList.Clear();
        INotifier.playingData = null;
        INotifier.mainType = string.Empty;
        INotifier.preSceneName = "Scene_Main";
        INotifier.NotifyList = null;
        VRPointer.EnterTraggerClose = false;
    }

    /// <summary>Finds or makes each object of the path below parent (a new root when parent is null).</summary>
    protected static GameObject Make(GameObject parent, string path)
    {
        foreach (var part in path.Split('/'))
        {
            var found = parent == null ? null : parent.transform.Find(part);
            if (found != null)
            {
                parent = found.gameObject;
                continue;
            }
            var child = new GameObject(part);
            if (parent != null) child.transform.SetParent(parent.transform);
            parent = child;
        }
        return parent;
    }

    protected static T Make<T>(GameObject parent, string path) where T : Component
    {
        return Make(parent, path).AddComponent<T>();
    }

    /// <summary>The first scene's rig: Main > Head > Cardboard > Main Camera > eyes > Canvas > Black.</summary>
    protected static GameObject Rig()
    {
        var main = new GameObject("Main");
        Make<CardboardHead>(main, "Head/Cardboard");
        var camera = Make(main, "Head/Cardboard/Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<StereoController>();
        camera.AddComponent<VRPointer>();
        Make<RawImage>(camera, "Main Camera Left/Canvas/Black");
        Make<RawImage>(camera, "Main Camera Right/Canvas/Black");
        return main;
    }

    /// <summary>A placeholder scene: a root named after it holding a "Camera" at the given pose.</summary>
    protected static void Scene(string name, Vector3 position, Action<GameObject> more = null)
    {
        Engine.AddScene(name, () =>
        {
            var camera = Make(new GameObject(name), "Camera");
            camera.transform.position = position;
            more?.Invoke(camera);
        });
    }

    /// <summary>A slot of a grid: a RawImage holding a Text child.</summary>
    protected static GameObject Slot(GameObject parent, string path)
    {
        var slot = Make(parent, path);
        slot.AddComponent<RawImage>();
        Make<Text>(slot, "Text");
        return slot;
    }

    /// <summary>A description panel: DescObj with Name, Desc and Icon.</summary>
    protected static GameObject Description(GameObject parent)
    {
        var panel = Make(parent, "UIDescription");
        Make<Text>(panel, "DescObj/Name");
        Make<Text>(panel, "DescObj/Desc");
        Make<RawImage>(panel, "DescObj/Icon");
        return panel;
    }

    protected static string Poster(int id) { return "http://api.videoservice.example/posters/" + id + ".png"; }

    protected static string TextOf(GameObject o, string path) { return o.transform.Find(path).GetComponent<Text>().text; }
    protected static Texture TextureOf(GameObject o, string path) { return o.transform.Find(path).GetComponent<RawImage>().texture; }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but was " + actual);
    }

    protected static void Near(Quaternion expected, Quaternion actual)
    {
        var probe = new Vector3(1, 2, 3);
        Near(expected * probe, actual * probe);
    }
}
