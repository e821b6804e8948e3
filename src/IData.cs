/*
 * Serializable base record with an id, a name, image and data paths, and a description, shared by
 * all content entries.
 */
using UnityEngine;

[System.Serializable]
public class IData
{
    public int Id;
    public string Name;
    public string ImagePath;
    public string Description;
    public string DataPath;
}
