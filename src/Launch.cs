/*
 * Starts loading NextScene on Start; Play copies settings parsed from a VideoInfo JSON string into
 * static fields and switches the screen to landscape.
 */
using UnityEngine;

public class Launch : MonoBehaviour
{
    public static bool isVRMode = true;

    public static string videoUrl = string.Empty;
    public static string videoName = string.Empty;

    public string NextScene;

    static bool cameraLock = false;

    void Start()
    {
        SceneManager.LoadNewScene(NextScene);
    }

    void Play(string json)
    {
        VideoInfo param = JsonUtility.FromJson<VideoInfo>(json);
        Launch.videoUrl = param.URL;
        Launch.videoName = param.Name;
        Launch.isVRMode = param.IsVRMode;
        Screen.orientation = ScreenOrientation.Landscape;
        // An empty URL goes to NextScene; any other URL goes to Scene_Play_ios.
        if (string.IsNullOrEmpty(Launch.videoUrl))
        {
            SceneManager.LoadNewScene(NextScene);
        }
        else
        {
            SceneManager.LoadNewScene("Scene_Play_ios");
        }
    }
}
