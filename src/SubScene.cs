/*
 * Builds and tears down one scene's content around the object Create makes. Load rebuilds content
 * from a SceneData resource of the same name: it poses the Main/Head rig, instantiates prefabs
 * with their lightmap settings, then sets the camera skybox. LoadNew instead loads a Unity scene
 * and aligns the rig with that scene's Camera object, copying its tracking flags and skybox before
 * disabling it. Release destroys the object and records its name for INotifier.
 */
using UnityEngine;
using System.Collections;

public class SubScene : MonoBehaviour
{
    /// <summary>
    /// Load looks up its SceneData by the object name set here.
    /// </summary>
    public static SubScene Create(string name)
    {
        var go = new GameObject(name);
        return go.AddComponent<SubScene>();
    }

    public IEnumerator Load()
    {
        SceneData sceneData = ResourcesManager.Load<SceneData>(name);
        if (null == sceneData)
        {
            Debug.LogError("Can not find scene config!!!!!!!!!!!");
            yield break;
        }
        // MainHead.
        GameObject head = GameObject.Find("Main/Head");
        if (null == head)
        {
            Debug.LogError("Can not find scene head!!!!!!!!!!!!");
            yield break;
        }
        head.transform.position = sceneData.head.position;
        head.transform.rotation = sceneData.head.rotation;
        GameObject Cardboard = GameObject.Find("Main/Head/Cardboard");
        if (null == Cardboard)
        {
            Debug.LogError("Can not find scene Cardboard!!!!!!!!!!!!");
            yield break;
        }
        // The Cardboard rig takes its own saved rotation as its local rotation under the head.
        Cardboard.transform.localRotation = sceneData.cardboard.rotation;

        // load objects.
        for (int i = 0; i < sceneData.prefabs.Length; ++i)
        {
            ScenePrefabInfo info = sceneData.prefabs[i];
            // Each prefab load is awaited before the next starts, so instances appear in array
            // order; info is declared inside the loop, so each callback sees its own entry.
            yield return StartCoroutine(ResourcesManager.LoadCoroutine<GameObject>(info.path, (prefab) =>
            {
                GameObject ins = Instantiate(prefab, info.position, info.rotation) as GameObject;
                ins.name = info.name;
                ins.transform.localScale = info.scale;
                // SetParent keeps the world pose given at instantiation, so saved positions act as
                // world-space values.
                ins.transform.SetParent(transform);

                //light map.
                for (int l = 0; l < info.lightInfos.Length; ++l)
                {
                    LightMapInfo light = info.lightInfos[l];
                    // Paths begin with the captured root's name and are searched under this
                    // SubScene, so they resolve only when the instance name equals that root name.
                    Transform target = this.transform.FindChild(light.path);
                    if (null == target)
                    {
                        Debug.LogWarning("Can not find path " + light.path);
                        continue;
                    }

                    Renderer r = target.GetComponent<Renderer>();
                    if (null == r)
                    {
                        continue;
                    }
                    r.lightmapIndex = light.lightmapIndex;
                    r.lightmapScaleOffset = light.lightmapScaleOffset;
                }
            }));
        }

        if (sceneData.box == null)
        {
            Debug.Log("Skybox is null,sceneName=" + sceneData.name);
        }
        else
        {
            //Camera.main 替换，并获取了里面的skybox

            GameObject mainCamear = head.transform.Find("Cardboard/Main Camera").gameObject;
            Skybox mainCameraSkybox = mainCamear.GetComponent<Skybox>();
            if (mainCameraSkybox == null)
            {
                mainCameraSkybox = mainCamear.AddComponent<Skybox>();
            }
            // The material comes from a Resources folder named sky; a missing or non-material
            // asset leaves the skybox material null.
            mainCameraSkybox.material = Resources.Load(string.Format("sky/{0}", sceneData.box)) as Material;

            if (null != mainCamear.GetComponent<StereoController>())
            {
                mainCamear.GetComponent<StereoController>().UpdateStereoValues();
            }
        }
        // Waits while Unity unloads assets that nothing references any more.
        yield return Resources.UnloadUnusedAssets();
    }

    public IEnumerator Release()
    {
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
        // Destroy takes effect only after the current frame's update, so the name is still
        // readable here.
        if (gameObject.name != "Scene_Play")
        {
            INotifier.preSceneName = gameObject.name;
        }
    }

    public IEnumerator LoadNew(string name)
    {
        Debug.Log("LoadNew SceneName:" + name);
        // LoadScene completes on a later frame, so the finds just below still see objects present
        // before the switch, including Main kept by SceneManager.
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        // MainHead.
        GameObject head = GameObject.Find("Main/Head");

        if (null == head)
        {
            Debug.LogError("Can not find scene head!!!!!!!!!!!!");
            yield break;
        }
        // This can match the SubScene object itself, which Create gave the same name.
        GameObject scene = GameObject.Find(name);
        if (null == scene)
        {
            Debug.Log("scene  is null!!!!!!!!!!!");
            yield break;
        }

        // Find only sees active objects; this polls once per fixed-update step and never ends if
        // no object named Camera appears.
        while (GameObject.Find("Camera") == null)
        {
            yield return new WaitForFixedUpdate();
        }
        GameObject camera = GameObject.Find("Camera");
        if (null == camera)
        {
            Debug.Log("camera  is null!!!!!!!!!!!");
            yield break;
        }
        head.transform.position = camera.transform.position;
        head.transform.rotation = camera.transform.rotation;

        GameObject Cardboard = GameObject.Find("Main/Head/Cardboard");
        if (null == Cardboard)
        {
            Debug.LogError("Can not find scene Cardboard!!!!!!!!!!!!");
            yield break;
        }
        GameObject mainCamear = head.transform.Find("Cardboard/Main Camera").gameObject;
        Debug.Log("Camera Has CardboardHead11111! SceneName:" + name);
        // Only the tracking flags are copied from the scene camera's CardboardHead to the rig's.
        if (null != camera.gameObject.GetComponent<CardboardHead>())
        {
            Debug.Log("Camera Has CardboardHead! SceneName:" + name);
            Cardboard.GetComponent<CardboardHead>().trackRotation = camera.gameObject.GetComponent<CardboardHead>().trackRotation;
            Cardboard.GetComponent<CardboardHead>().trackPosition = camera.gameObject.GetComponent<CardboardHead>().trackPosition;
            Debug.Log("trackRotation: " + Cardboard.GetComponent<CardboardHead>().trackRotation);
            Debug.Log("trackPosition: " + Cardboard.GetComponent<CardboardHead>().trackPosition);
        }

        Skybox mainCameraSkybox = mainCamear.GetComponent<Skybox>();

        if (mainCameraSkybox == null)
        {
            mainCameraSkybox = mainCamear.AddComponent<Skybox>();
        }

        if (null != camera.GetComponent<Skybox>())
        {
            // Only the material name carries over; a material with that name must exist under
            // Resources/sky or the rig skybox gets null.
            string skyName = camera.GetComponent<Skybox>().material.name;
            mainCameraSkybox.material = Resources.Load(string.Format("sky/{0}", skyName)) as Material;

            if (null != mainCamear.GetComponent<StereoController>())
            {
                mainCamear.GetComponent<StereoController>().UpdateStereoValues();
            }
        }
        

        // Disabled after its pose and skybox have been copied, so the scene camera stops rendering
        // alongside the rig.
        camera.SetActive(false);
        yield return Resources.UnloadUnusedAssets();
    }
}
