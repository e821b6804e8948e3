/// <summary>
/// Serializable record of one media item: play count, category ids, title, several URLs, versions
/// by resolution, a list of posters and nested properties.
/// </summary>
[System.Serializable]
public class Resource
{
    public int playtimes;
    public Properties properties;
    public bool inEnshrine;
    public string type;
    public string url;
    public int[] category_ids;
    public int id;
    public Versions versions;
    public string title;
    public string thumbnail_url;
    public string hls_url;
    public string poster_url;
    public string mime_type;
    public string description;
    public string filename;
    public Posters[] posters;
}
