/*
 * Lets an event pass the scene named in SceneName to SceneManager.LoadNewScene.
 */
using UnityEngine;

public class ChangeSceneTrigger : MonoBehaviour
{
    public string SceneName;
    public void ChangeScene()
    {
        SceneManager.LoadNewScene(SceneName);
    }
}
