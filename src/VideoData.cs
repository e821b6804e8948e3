/*
 * Serializable video entry that adds an actor description and a duration to the IData fields.
 */
using UnityEngine;

[System.Serializable]
public class VideoData : IData
{
    public string ActorDesc;
    public float Duration;
}
