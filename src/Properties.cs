/// <summary>
/// Serializable holder for a single string field named subtitile.
/// </summary>
[System.Serializable]
public class Properties
{
    public string subtitile;
}
