/// <summary>
/// Serializable record for one poster image, with its id, label and url.
/// </summary>
[System.Serializable]
public class Posters
{
    public int id;
    public string label;
    public string url;
}
