/*
 * Plain data for one video: its URL, name and whether VR mode applies.
 */
using UnityEngine;

public class VideoInfo
{
    public string URL;
    public string Name;
    public bool IsVRMode;
}
