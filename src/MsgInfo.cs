/// <summary>
/// Pairs an integer message type with its bytes, set only by the constructor.
/// </summary>
public class MsgInfo
{
    public MsgInfo(int msgType, byte[] msgBytes)
    {
        MsgType = msgType;
        MsgBytes = msgBytes;
    }

    public int MsgType { get; private set; }
    public byte[] MsgBytes { get; private set; }
}
