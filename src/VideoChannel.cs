/// <summary>
/// Video channel with no members beyond those inherited from IChannel.
/// </summary>
public class VideoChannel : IChannel
{

}
