/*
 * Quits on the Cardboard back button and loads NextScene at start; Close forces portrait before
 * quitting.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public string NextScene;

    static bool cameraLock = false;
    Rect backButton;

    void Start()
    {

        Cardboard.SDK.OnBackButton += Application.Quit;
        SceneManager.LoadNewScene(NextScene);
        // The y offset plus height is exactly Screen.height; at 1920x1080 the rect is 100 by
        // 84.375 pixels.
        backButton.Set(0f, 0.921875f * Screen.height, 0.052083332f * Screen.width, 0.078125f * Screen.height);
    }
	
    public void CloseUnity()
    {
        Close();
        Debug.Log("Close");
    }
    void Update()
    {
       
    }

    public static void Close()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        Application.Quit();
    }
}
