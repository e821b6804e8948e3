/// <summary>
/// Five connection states: none, connected, connect failed, disconnected and closed.
/// </summary>
public enum ENNetState
{
	enNone,
	enConnected,
	enConnectFail,
	enDisconnected,
	enClosed
}
