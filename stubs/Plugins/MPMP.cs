// MPMP video player stand-in (the native player, not the plug-in): records what the scripts ask of it.
// The host gives the length of the media in duration.
using UnityEngine;

namespace talvirel
{
    public class MPMP : MonoBehaviour
    {
        public string path;
        public float position;
        public float duration;
        bool paused;

        public static MeshFilter vrMesh;
        public static VRVideoMode vrMode;

        /// <summary>Opens the path and plays it from the start.</summary>
        public void Load(string path)
        {
            this.path = path;
            position = 0;
            paused = false;
        }

        public void Play() { paused = false; }
        public void Pause() { paused = true; }
        public bool IsPaused() { return paused; }
        public void SeekTo(float position) { this.position = position; }
        public float GetDuration() { return duration; }

        public static void Set_VR_UV(MeshFilter meshFilter, VRVideoMode mode)
        {
            vrMesh = meshFilter;
            vrMode = mode;
        }
    }
}
