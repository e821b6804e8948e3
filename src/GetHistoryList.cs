/// <summary>
/// Holds an array of Resource objects in one public field.
/// </summary>
public class GetHistoryList
{
    public Resource[] resources;
}
