/// <summary>
/// Response wrapper holding a resources array together with a numeric code and a message.
/// </summary>
public class VideoClass
{
    public Resource[] resources;
    public int code;
    public string msg;
}
