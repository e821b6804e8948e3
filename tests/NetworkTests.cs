/*
 * Tests the image cache, a poster grid and the collect action against the local video service. The
 * service's request log separates a network fetch from a cached answer. Each step pumps Engine
 * frames until its asynchronous callback has fired.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : EngineTest
{
    /// <summary>
    /// Counts how often the service was asked for one path, reading the shared request list under
    /// its lock.
    /// </summary>
    static int Asked(string path) { lock (VideoService.Requests) return VideoService.Requests.Count(p => p == path); }

    [Fact]
    public void ImageManagerDownloadsOnceThenServesFromMemoryAndDisk()
    {
        // One URL is fetched, written to disk under the MD5 of the URL, served again from memory,
        // released, collected and fetched again. The request count grows by one over the whole
        // sequence, so the refetch after collection is answered from the disk copy.
        const string url = "http://127.0.0.1:8123/posters/21.png";
        int before = Asked("/posters/21.png");
        Texture2D first = null, second = null, third = null;
        ImageManager.Request(url, t => first = t);
        Assert.True(Engine.RunUntil(() => first != null));
        Assert.Equal(url, first.name);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Image", HashTools.GenMD5String(url) + ".png")));

        ImageManager.Request(url, t => second = t);
        Engine.Run(2);
        Assert.Same(first, second);

        // Released once per request above and then force-collected, the texture is destroyed and
        // compares equal to null through Unity's overloaded equality.
        ImageManager.Release(first);
        ImageManager.Release(first);
        ImageManager.ForceCollect();
        Engine.Run(2);
        Assert.True(first == null);
        ImageManager.Request(url, t => third = t);
        Assert.True(Engine.RunUntil(() => third != null));
        Assert.Equal(first.bytes, third.bytes);
        Assert.Equal(before + 1, Asked("/posters/21.png"));

        bool answered = false;
        // A poster the service lacks still gets an answer, with a null texture.
        ImageManager.Request("http://127.0.0.1:8123/posters/none.png", t => { answered = true; third = t; });
        Assert.True(Engine.RunUntil(() => answered));
        Assert.Null(third);

        const string twice = "http://127.0.0.1:8123/posters/20.png";
        Texture2D once = null, again = null;
        // Two requests for one URL, made before any frame runs, receive the same texture instance.
        ImageManager.Request(twice, t => once = t);
        ImageManager.Request(twice, t => again = t);
        Assert.True(Engine.RunUntil(() => once != null && again != null));
        Assert.Same(once, again);
    }

    [Fact]
    public void TestShowImagesGivesEachChildItsImageAndShortName()
    {
        var parent = new GameObject("Images");
        for (int i = 0; i < 3; i++) Slot(parent, "Image" + i);
        // TestShowImages fills each child of parent in order. A long name appears as its first
        // seven letters plus "...", so "Mountai..." is expected while "Lake" is kept whole.
        new GameObject("Shower").AddComponent<TestShowImages>().parent = parent;
        Assert.True(Engine.RunUntil(() => parent.transform.Cast<Transform>().All(c => c.GetComponent<RawImage>().texture != null)));
        Assert.Equal("Lake", TextOf(parent, "Image0/Text"));
        Assert.Equal("Mountai...", TextOf(parent, "Image1/Text"));
        Assert.Equal("http://127.0.0.1:8123/posters/3.png", TextureOf(parent, "Image2").name);
    }

    [Fact]
    public void CollectRecordsTheShownItemInTheHistory()
    {
        // The frame before the click lets UIDescription start under the UIManager. The click then
        // sends the playing item's Id 42, which the service stores in History.
        var ui = Make<UIManager>(null, "UI");
        INotifier.playingData = new IData { Id = 42, Name = "Shown", ImagePath = "posters/3.png" };
        Description(ui.gameObject).AddComponent<UIDescription>();
        Engine.Run(1);
        GameObject.Find("UIDescription").GetComponent<UIDescription>().OnCollectButtonClick();
        Assert.True(Engine.RunUntil(() => { lock (VideoService.History) return VideoService.History.Contains(42); }));
    }
}
