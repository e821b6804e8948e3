/*
 * Covers start-up and small shared parts: Main and Launch loading scenes into the rig, the
 * UIManager panel stack and INotifier broadcasts. Also covered are the utilities for resource
 * paths, light-map listing, MD5, big-endian integers and SingletonT. Placeholder scenes are told
 * apart by the position they give the rig's Head.
 */
using System.Collections.Generic;
using System.Linq;
using ALNERO.Util;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void MainLoadsTheFirstSceneIntoTheRigAndTheBackButtonQuits()
    {
        // Main loads NextScene on start. The rig's Head takes the placeholder camera's pose, that
        // camera is switched off, and the back button quits.
        Scene("Scene_Main", new Vector3(1, 2, 3), camera => camera.transform.rotation = Quaternion.Euler(0, 30, 0));
        var main = Rig();
        main.AddComponent<Main>().NextScene = "Scene_Main";
        Engine.Run(3);

        var camera = GameObject.Find("Scene_Main").transform.Find("Camera");
        var head = main.transform.Find("Head");
        Assert.False(camera.gameObject.activeSelf);
        Near(new Vector3(1, 2, 3), head.position);
        Near(Quaternion.Euler(0, 30, 0), head.rotation);

        Cardboard.SDK.PressBackButton();
        Assert.True(Engine.Quitted);
    }

    [Fact]
    public void LaunchPlayLoadsThePlayerSceneOrElseNextScene()
    {
        // Head's z position shows which scene loaded: 5 for Scene_Main, 9 for Scene_Play_ios.
        Scene("Scene_Main", new Vector3(0, 0, 5));
        Scene("Scene_Play_ios", new Vector3(0, 0, 9));
        var main = Rig();
        var launch = Make<Launch>(main, "Launch");
        launch.NextScene = "Scene_Main";
        var head = main.transform.Find("Head");
        Engine.Run(3);
        Near(new Vector3(0, 0, 5), head.position);

        // A Play message with a URL and IsVRMode false stores its fields in Launch's statics and
        // loads Scene_Play_ios. An empty URL with IsVRMode true loads NextScene instead.
        launch.gameObject.SendMessage("Play", "{\"URL\":\"videos/1.mp4\",\"Name\":\"One\",\"IsVRMode\":false}");
        Engine.Run(3);
        Assert.Equal("videos/1.mp4", Launch.videoUrl);
        Assert.Equal("One", Launch.videoName);
        Assert.False(Launch.isVRMode);
        Near(new Vector3(0, 0, 9), head.position);

        launch.gameObject.SendMessage("Play", "{\"URL\":\"\",\"Name\":\"\",\"IsVRMode\":true}");
        Engine.Run(3);
        Assert.True(Launch.isVRMode);
        Near(new Vector3(0, 0, 5), head.position);
    }

    [Fact]
    public void UIManagerKeepsOnlyTheTopPanelShown()
    {
        // Each IUIBase added under the UIManager is shown and hides the previous top, so B covers
        // A. Pop returns the top panel and shows the one beneath it.
        var ui = Make<UIManager>(null, "UI");
        var a = Make<IUIBase>(ui.gameObject, "A").gameObject;
        var b = Make<IUIBase>(ui.gameObject, "B").gameObject;
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);

        Assert.Same(b.GetComponent<IUIBase>(), UIManager.Ins.Pop());
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);

        // Hiding B while C is on top keeps C shown and takes B out, so a single Pop reaches A
        // again.
        ui.Show("B");
        var c = Make<IUIBase>(ui.gameObject, "C").gameObject;
        Assert.False(b.activeSelf);
        UIManager.Ins.Hide(b.GetComponent<IUIBase>());
        Assert.True(c.activeSelf);
        UIManager.Ins.Pop();
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.False(c.activeSelf);

        ui.Show("B");
        ui.Show("C");
        UIManager.Ins.Pop();
        UIManager.Ins.Pop();
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.False(c.activeSelf);
        // Popping A empties the stack, and a further Pop returns null.
        Assert.Same(a.GetComponent<IUIBase>(), UIManager.Ins.Pop());
        Assert.Null(UIManager.Ins.Pop());
    }

    [Fact]
    public void NotifyReachesEveryListener()
    {
        var heard = new List<byte[]>();
        // The same handler added twice is called twice, as with any multicast delegate.
        INotifier.NotifyList += heard.Add;
        INotifier.NotifyList += heard.Add;
        INotifier.Notify(new byte[] { 7 });
        Assert.Equal(2, heard.Count);
        Assert.Equal(new byte[] { 7 }, heard[1]);
    }

    [Fact]
    public void HelpersMapPathsHashAndOrderBytes()
    {
        var data = new SceneData();
        Engine.AddAsset("Temp/a/b", data);
        // A full project path with an extension and a short path ending in .asset both resolve to
        // the key Temp/a/b.
        Assert.Same(data, ResourcesManager.Load<SceneData>("Assets/Resources/Temp/a/b.png"));
        Assert.Same(data, ResourcesManager.Load<SceneData>("a/b.asset"));

        var room = new GameObject("Room");
        room.AddComponent<MeshRenderer>().lightmapIndex = 2;
        Make<MeshRenderer>(room, "Wall");
        Make<MeshRenderer>(room, "Bare/Lamp");
        // Create lists every renderer depth-first, with paths starting at the root's name. Bare
        // has no renderer and is skipped, but its child Lamp is kept.
        var infos = LightMapInfo.Create(room);
        Assert.Equal(new[] { "Room", "Room/Wall", "Room/Bare/Lamp" }, infos.Select(i => i.path));
        Assert.Equal(2, infos[0].lightmapIndex);

        // This is the standard MD5 of "abc", expected as upper-case hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", HashTools.GenMD5String("abc"));

        // Integers are big-endian: 258 = 0x0102 written at offset 1 gives 0,0,0,1,2,0, and
        // 0xFFFFFFFE reads back as -2.
        var bytes = new byte[6];
        ArrayUtility.SetInt(bytes, 258, 1);
        Assert.Equal(new byte[] { 0, 0, 0, 1, 2, 0 }, bytes);
        Assert.Equal(258, ArrayUtility.GetInt(bytes, 1));
        Assert.Equal(-2, ArrayUtility.GetInt(new byte[] { 255, 255, 255, 254 }, 0));

        // SingletonT hands out one shared instance, and for a value type that instance is the
        // default, 0.
        Assert.Same(SingletonT<List<int>>.Singleton, SingletonT<List<int>>.Singleton);
        Assert.Equal(0, SingletonT<int>.Singleton);
    }
}
