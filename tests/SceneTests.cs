/*
 * Checks how scenes enter the shared rig in three cases: a trigger that loads a scene and takes
 * over its camera pose, SceneManager.Load building a scene from a SceneData asset, and Load when
 * no such asset exists. Three frames run after each load request before the rig is inspected.
 */
using UnityEngine;
using Xunit;

public class SceneTests : EngineTest
{
    [Fact]
    public void ChangeSceneTriggerLoadsANewSceneIntoTheRig()
    {
        // The scene's own Skybox holds a different Material that only shares the name "night".
        // Because the rig must end with the registered asset, the sky is looked up by name under
        // sky/.
        var night = new Material { name = "night" };
        Engine.AddAsset("sky/night", night);
        Scene("Scene_VRCinema", new Vector3(4, 1, 2), camera =>
        {
            camera.transform.rotation = Quaternion.Euler(0, 90, 0);
            // trackPosition false on the scene camera's CardboardHead must be carried over to the
            // rig's Cardboard head.
            camera.AddComponent<CardboardHead>().trackPosition = false;
            camera.AddComponent<Skybox>().material = new Material { name = "night" };
        });
        var main = Rig();
        Make<ChangeSceneTrigger>(null, "Trigger").SceneName = "Scene_VRCinema";
        GameObject.Find("Trigger").GetComponent<ChangeSceneTrigger>().ChangeScene();
        Engine.Run(3);

        // After the load the trigger object is gone and the scene's camera is deactivated. The
        // rig's Head has taken that camera's position and rotation.
        Assert.Null(GameObject.Find("Trigger"));
        Assert.False(GameObject.Find("Scene_VRCinema").transform.Find("Camera").gameObject.activeSelf);
        var head = main.transform.Find("Head");
        Near(new Vector3(4, 1, 2), head.position);
        Near(Quaternion.Euler(0, 90, 0), head.rotation);
        Assert.False(head.Find("Cardboard").GetComponent<CardboardHead>().trackPosition);
        Assert.Same(night, head.Find("Cardboard/Main Camera").GetComponent<Skybox>().material);
    }

    [Fact]
    public void LoadPlacesHeadPrefabsLightMapsAndSkyThenReleasesThePreviousScene()
    {
        var main = Rig();
        var prefab = new GameObject("Room");
        Make<MeshRenderer>(prefab, "Wall");
        Engine.AddAsset("Temp/prefabs/room", prefab);
        var day = new Material();
        Engine.AddAsset("sky/day", day);
        var turn = Quaternion.Euler(0, 45, 0);
        // Scene_A places Head and Cardboard and instantiates the room prefab as Hall, its project
        // path mapping to the asset key Temp/prefabs/room. Light-map paths resolve from Hall:
        // Hall/Wall gets index 3, and the missing Hall/Gone only logs a warning.
        Engine.AddAsset("Temp/Scene_A", new SceneData
        {
            head = new HeadTransform(new Vector3(1, 2, 3), turn),
            cardboard = new CardboardTransform(Vector3.zero, Quaternion.Euler(10, 0, 0)),
            prefabs = new[]
            {
                new ScenePrefabInfo
                {
                    name = "Hall", path = "Assets/Resources/Temp/prefabs/room.prefab", position = new Vector3(5, 0, 0),
                    rotation = Quaternion.identity, scale = new Vector3(2, 2, 2),
                    lightInfos = new[] { new LightMapInfo { path = "Hall/Wall", lightmapIndex = 3 }, new LightMapInfo { path = "Hall/Gone" } }
                }
            },
            box = "day"
        });
        // Scene_B has no prefabs and no box.
        Engine.AddAsset("Temp/Scene_B", new SceneData { head = new HeadTransform(Vector3.zero, Quaternion.identity), cardboard = new CardboardTransform(Vector3.zero, Quaternion.identity), prefabs = new ScenePrefabInfo[0] });

        SceneManager.Load("Scene_A");
        Engine.Run(3);
        var head = main.transform.Find("Head");
        Near(new Vector3(1, 2, 3), head.position);
        Near(turn, head.rotation);
        Near(Quaternion.Euler(10, 0, 0), head.Find("Cardboard").localRotation);
        var hall = GameObject.Find("Scene_A/Hall").transform;
        Near(new Vector3(5, 0, 0), hall.position);
        Near(new Vector3(2, 2, 2), hall.localScale);
        Assert.Equal(3, hall.Find("Wall").GetComponent<Renderer>().lightmapIndex);
        Assert.True(Engine.Logged("Warning: Can not find path Hall/Gone"));
        Assert.Same(day, head.Find("Cardboard/Main Camera").GetComponent<Skybox>().material);

        // Loading Scene_B destroys the Scene_A root and records Scene_A in preSceneName. It also
        // logs that the skybox is null.
        SceneManager.Load("Scene_B");
        Engine.Run(3);
        Assert.Null(GameObject.Find("Scene_A"));
        Assert.Equal("Scene_A", INotifier.preSceneName);
        Assert.True(Engine.Logged("Skybox is null,sceneName="));
    }

    [Fact]
    public void LoadWithoutSceneDataDoesNothingMore()
    {
        // Without a Temp/Scene_None asset the load only logs an error. Head keeps its pose and the
        // camera gets no Skybox.
        var main = Rig();
        var head = main.transform.Find("Head");
        head.position = new Vector3(7, 7, 7);
        SceneManager.Load("Scene_None");
        Engine.Run(3);
        Assert.True(Engine.Logged("Error: Can not find scene config!!!!!!!!!!!"));
        Near(new Vector3(7, 7, 7), head.position);
        Assert.Null(head.Find("Cardboard/Main Camera").GetComponent<Skybox>());
    }
}
