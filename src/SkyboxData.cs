/*
 * Scriptable asset storing one skybox material name as a string.
 */
using UnityEngine;

public class SkyboxData : ScriptableObject
{
    public string materialName;
}
