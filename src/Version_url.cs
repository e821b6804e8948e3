/// <summary>
/// Serializable set of stream, preview and plain URLs plus metadata for one video version.
/// </summary>
[System.Serializable]
public class Version_url
{
    public string hls_url;
    public string preview_url;
    public string url;
    public string metadata;

}
