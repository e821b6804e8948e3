// The start: Unity is the host that calls Main, so this does the host's part and no more. It makes the
// first scene's rig, a blank placeholder for each scene the start loads, and runs the frames.
// With a VideoInfo JSON argument it starts as the iOS app does, through Launch.Play.
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        int index = 0;
        foreach (var scene in new[] { "Scene_Main", "Scene_Play_ios" })
        {
            var position = new Vector3(0, 1.5f, ++index);
            Engine.AddScene(scene, () => Child(new GameObject(scene), "Camera").transform.position = position);
        }

        var main = new GameObject("Main");
        var head = Child(main, "Head");
        var cardboard = Child(head, "Cardboard");
        cardboard.AddComponent<CardboardHead>();
        var camera = Child(cardboard, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<StereoController>();
        camera.AddComponent<VRPointer>();
        foreach (var eye in new[] { "Main Camera Left", "Main Camera Right" })
            Child(Child(Child(camera, eye), "Canvas"), "Black").AddComponent<RawImage>();

        if (args.Length == 0)
        {
            main.AddComponent<Main>().NextScene = "Scene_Main";
            Engine.Run(300);
            Debug.Log("Back button");
            Cardboard.SDK.PressBackButton();
            Engine.Run(int.MaxValue);
        }
        else
        {
            var launch = Child(main, "Launch").AddComponent<Launch>();
            launch.NextScene = "Scene_Main";
            Engine.RunUntil(() => GameObject.Find("Scene_Main")?.transform.Find("Camera") != null);
            launch.gameObject.SendMessage("Play", args[0]);
            Engine.Run(300);
        }
        Debug.Log("Head at " + head.transform.position + " after " + Engine.Frames + " frames" + (Engine.Quitted ? ", quit" : ""));
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
