/*
 * Serializable application entry that adds size, company and version to the shared IData fields.
 */
using UnityEngine;

[System.Serializable]
public class AppData : IData
{
    public float Size;
    public string Company;
    public string Version;
}
