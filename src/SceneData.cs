/*
 * Serializable records describing a saved scene: the head and Cardboard poses, the prefabs to
 * instantiate with their transforms, a skybox name, and per-renderer lightmap settings captured
 * from an object hierarchy by path.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LightMapInfo
{
    public string path;
    public int lightmapIndex;
    public Vector4 lightmapScaleOffset;

    /// <summary>
    /// Captures the whole subtree depth-first, parents before children; objects without a Renderer
    /// add no entry but their children are still walked.
    /// </summary>
    public static LightMapInfo[] Create(GameObject obj)
    {
        List<LightMapInfo> list = new List<LightMapInfo>();
        GetChild(list, obj.transform, string.Empty);
        return list.ToArray();
    }

    static void GetChild(List<LightMapInfo> list, Transform current, string parentPath)
    {
        if (null == current)
        {
            return ;
        }

        string path = string.Empty;
        // The root contributes its own name, so paths look like Root/Arm/Hand and always start
        // with the root object's name.
        if (string.IsNullOrEmpty(parentPath))
        {
            path = current.name;
        }
        else
        {
            path = string.Format("{0}/{1}", parentPath, current.name);
        }

        Renderer r = current.GetComponent<Renderer>();
        if (null != r)
        {
            LightMapInfo info = new LightMapInfo();
            info.path = path;
            info.lightmapIndex = r.lightmapIndex;
            info.lightmapScaleOffset = r.lightmapScaleOffset;
            list.Add(info);
        }

        foreach (Transform child in current)
        {
            GetChild(list, child, path);
        }
    }
}

[System.Serializable]
public class ScenePrefabInfo
{ 
    public string name;
    public string path;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public LightMapInfo[] lightInfos;
}

[System.Serializable]
public class HeadTransform
{
    public Vector3 position;
    public Quaternion rotation;

    public HeadTransform(Vector3 pos, Quaternion rot)
    {
        position = pos;
        rotation = rot;
    }
}

[System.Serializable]
public class CardboardTransform
{
    public Vector3 position;
    public Quaternion rotation;

    public CardboardTransform(Vector3 pos, Quaternion rot)
    {
        position = pos;
        rotation = rot;
    }
}

/// <summary>
/// Asset read by SubScene.Load under the SubScene's object name; box names a material loaded from
/// Resources under sky/.
/// </summary>
public class SceneData : ScriptableObject
{
    public HeadTransform head;
    public CardboardTransform cardboard;
    public ScenePrefabInfo[] prefabs;
    public string box;
}
