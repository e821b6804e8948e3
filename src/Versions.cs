/// <summary>
/// Serializable group of video versions at 720p, 480p and 1080p.
/// </summary>
[System.Serializable]
public class Versions
{
    public Version_url M720p;
    public Version_url M480p;
    public Version_url M1080p;
}
