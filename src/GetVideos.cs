/// <summary>
/// Holds a list of categories, an offset and limit for paging, and a sort order with a direction
/// flag.
/// </summary>
public class GetVideos
{
    public string[] category;
    public int offset;
    public int limit;
    public string order;
    public bool desc;
}
