/*
 * Serializable image entry that adds a size to the shared IData fields.
 */
using UnityEngine;

[System.Serializable]
public class ImageData : IData
{
    public float Size;
}
