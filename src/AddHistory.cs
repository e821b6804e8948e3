/// <summary>
/// Holds an integer code and a message string in public fields.
/// </summary>
public class AddHistory
{
    public int code;
    public string msg;

}
