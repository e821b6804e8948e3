/*
 * Keeps one TCP client socket that sends and receives length-prefixed packets through asynchronous
 * socket calls. Socket callbacks only record a pending state through ChangeState. The caller's
 * repeated ChangeState_FixedUpdate then applies that state, starts receiving once connected and
 * fires the matching NetCallback. Received bytes build up in one buffer. Whole packets are cut out
 * and passed to OnReceiveDataCall as MsgInfo, and any partial tail is kept at the front of the
 * buffer. Any socket exception marks the link as disconnected and closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using ALNERO;
using ALNERO.Util;
using ALNERO.Network;

public class TCPConnect
{
    public delegate void NetCallback();
    public delegate void ReceiveDataCallback(MsgInfo packet);

    /// <summary>
    /// Size of the receive buffer and also the largest packet length accepted, so an incomplete
    /// packet always leaves room to read more.
    /// </summary>
    const int BufferSize = 131072;

    public ENNetState NetState { get; private set; }
    /// <summary>
    /// Pending state written by ChangeState, possibly from socket callbacks; it only takes effect
    /// when ChangeState_FixedUpdate copies it into NetState.
    /// </summary>
    ENNetState m_newState { get; set; }
    void ChangeState(ENNetState newState) { m_newState = newState; }
    
    /// <summary>
    /// Applies the pending state once and raises its callback. Only the latest pending value is
    /// seen: if enConnected is replaced by enDisconnected before this runs, OnNetConnected never
    /// fires. Exceptions thrown by callbacks are logged, not rethrown.
    /// </summary>
    public void ChangeState_FixedUpdate()
    {
        if (NetState == m_newState)
            return;
        
        try
        {
            NetState = m_newState;
            switch (NetState)
            {
            case ENNetState.enNone: break;
            case ENNetState.enConnected:
                // Receiving starts here rather than in OnConnected because Receive_impl needs
                // NetState to already be enConnected.
                Receive(0);
                if (OnNetConnected != null)
                    OnNetConnected();
                break;
            case ENNetState.enConnectFail:
                if (OnNetConnectFail != null)
                    OnNetConnectFail();
                break;
            case ENNetState.enDisconnected:
                if (OnNetDisconnect != null)
                    OnNetDisconnect();
                break;
            case ENNetState.enClosed:
                if (OnNetClosed != null)
                    OnNetClosed();
                break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    #region connect control
    Socket m_connect = null;
    public NetCallback OnNetConnected = null;
    public NetCallback OnNetConnectFail = null;
    public NetCallback OnNetDisconnect = null;
    public NetCallback OnNetClosed = null;

    public void Connect(string hostName, int port)
    {
        Debug.Log(hostName + ":" + port);
        ChangeState(ENNetState.enNone);
        // Only the first resolved address is tried. An empty result leaves the state at enNone
        // with no callback.
        IPAddress[] ipAddrs = Dns.GetHostAddresses(hostName);
        foreach (var addr in ipAddrs)
        {
            Connect_impl(addr, port);
            break;
        }
    }

    void Connect_impl(IPAddress addr, int port)
    {
        CreateConnect();
        var result = m_connect.BeginConnect(new IPEndPoint(addr, port), OnConnected, m_connect);
        // Blocks the calling thread for up to 5000 ms. A connect still pending after that is
        // abandoned and reported as enConnectFail.
        bool success = result.AsyncWaitHandle.WaitOne(5000, true);
        if (!success)
        {
            m_connect.Close();
            Debug.Log("Failed to Connect server.");
            ChangeState(ENNetState.enConnectFail);
        }
    }

    void OnConnected(IAsyncResult rs)
    {
        try
        {
            // EndConnect throws when the connect failed, so a refused connection is reported as
            // enDisconnected, not enConnectFail.
            var socket = rs.AsyncState as Socket;
            if (socket != null)
                socket.EndConnect(rs);
            ChangeState(ENNetState.enConnected);
        }
        catch (Exception e)
        {
            ChangeState(ENNetState.enDisconnected);
            CloseConnect();
            Debug.LogError(e);
        }
    }
    #endregion

    #region receive
    byte[] m_receiveBuffer = new byte[BufferSize];
    int m_bufferOffset = 0;

    public ReceiveDataCallback OnReceiveDataCall = null;

    /// <summary>
    /// Reads into the shared buffer after the partial bytes already kept there, so the read window
    /// is BufferSize minus offset.
    /// </summary>
    void Receive(int offset) { Receive_impl(m_receiveBuffer, offset, BufferSize); }

    void Receive_impl(byte[] data, int offset, int count)
    {
        try
        {
            if (m_connect == null) return;
            if (NetState != ENNetState.enConnected) return;
            m_connect.BeginReceive(data, offset, count - offset, SocketFlags.None, OnReceived, m_connect);
        }
        catch (Exception e)
        {
            ChangeState(ENNetState.enDisconnected);
            CloseConnect();
            Debug.LogError(e);
        }
    }

    void OnReceived(IAsyncResult rs)
    {
        try
        {
            var socket = rs.AsyncState as Socket;
            if (socket == null) return;
            
            int received = socket.EndReceive(rs);
            if (received == 0)
            {
                ChangeState(ENNetState.enDisconnected);
                CloseConnect();
                return;
            }
            // Example: 3 leftover bytes and 20 new ones give length 23. If 16 are used, the 7
            // bytes from index 16 move to index 0 and the next read starts at 7.
            int length = received + m_bufferOffset;
            int offset = OnReceiveData(m_receiveBuffer, length);
            m_bufferOffset = length - offset;
            Array.Copy(m_receiveBuffer, offset, m_receiveBuffer, 0, m_bufferOffset);
            Receive(m_bufferOffset);
        }
        catch (Exception e)
        {
            ChangeState(ENNetState.enDisconnected);
            CloseConnect();
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Cuts whole packets from the front of buffer and hands each to OnReceiveDataCall. Returns how
    /// many bytes were used, so the caller keeps any trailing partial packet.
    /// </summary>
    int OnReceiveData(byte[] buffer, int length)
    {
        int copyLength = 0;
        byte[] packBytes = new byte[Packet.HeaderSize];

        // Loops while a whole header is there, so a packet with an empty body is handed on at once.
        while (length - copyLength >= Packet.HeaderSize)
        {
            Array.Copy(buffer, copyLength, packBytes, 0, Packet.HeaderSize);
            // The first int plus 4 is the whole packet length, so the length field counts the
            // bytes after itself; a field of 20 means 24 bytes are used.
            int bytesLength = ArrayUtility.GetInt(packBytes, 0) + 4;
            int msgTypeId = ArrayUtility.GetInt(packBytes, 4);
       
            Debug.Log(msgTypeId + " " + bytesLength);

            // The throw reaches the handler in OnReceived, which disconnects. The upper bound
            // makes sure any valid packet fits in the buffer.
            if (bytesLength < Packet.HeaderSize || bytesLength > BufferSize)
                throw new InvalidOperationException("Invalid packet length: " + bytesLength);

            if (length - copyLength < bytesLength) // 不是完整的包
                break;

            byte[] receivedMessageBytes = new byte[bytesLength - Packet.HeaderSize];
            Array.Copy(buffer, copyLength + Packet.HeaderSize, receivedMessageBytes, 0, bytesLength - Packet.HeaderSize);

            // 反序列化
            MsgInfo packInfo = new MsgInfo(msgTypeId, receivedMessageBytes);

            // 通知OnReceiveDataCall
            if (OnReceiveDataCall != null)
                OnReceiveDataCall(packInfo);

            copyLength += bytesLength;
        }
        return copyLength;
    }

    #endregion

    #region send
    /// <summary>
    /// Returns enClosed if there is no socket, and the current state if not connected. The returned
    /// NetState is the last one polled, so a failure inside this call shows only after
    /// ChangeState_FixedUpdate runs.
    /// </summary>
    public ENNetState Send(byte[] msgBytes, int msgType)
    {
        try
        {
            if (m_connect == null)
                return ENNetState.enClosed;

            if (NetState != ENNetState.enConnected)
                return NetState;

            Packet packet = new Packet(msgType);
            packet.Writer.Write(msgBytes);

            byte[] data = packet.ToArray();
            if (0 < msgType)
            {
                m_connect.BeginSend(data, 0, data.Length, SocketFlags.None, OnSended, m_connect);
            }
            else
                m_connect.BeginSend(data, 0, data.Length, SocketFlags.None, OnSended, m_connect);

        }
        catch (Exception e)
        {
            ChangeState(ENNetState.enDisconnected);
            CloseConnect();
            Debug.LogError(e);
        }
        return NetState;
    }

    void OnSended(IAsyncResult rs)
    {
        try
        {
            var socket = rs.AsyncState as Socket;
            if (socket == null)
            {
                Debug.Log("TCPConnect OnSended Socket is null");
                return;
            }
            socket.EndSend(rs);
        }
        catch (Exception e)
        {
            ChangeState(ENNetState.enDisconnected);
            CloseConnect();
            Debug.LogError(e);
        }
    }
    #endregion

    #region control
    void CreateConnect()
    {
        // Closing first means only one socket is held at a time; a new connection reads from
        // the start of the buffer.
        CloseConnect();
        m_bufferOffset = 0;
        m_connect = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        m_connect.Blocking = false;
    }

    /// <summary>
    /// The socket closes now; OnNetClosed fires on the next call to ChangeState_FixedUpdate.
    /// </summary>
    public void Close()
    {
        ChangeState(ENNetState.enClosed);
        CloseConnect();
    }

    /// <summary>
    /// Shutdown and Close are tried separately, so a failed shutdown still closes the socket.
    /// Clearing the field stops Send and Receive_impl.
    /// </summary>
    void CloseConnect()
    {
        if (m_connect != null)
        {
            try { m_connect.Shutdown(SocketShutdown.Both); }
            catch (Exception e) { Debug.LogError(e); }
            try { m_connect.Close(); }
            catch (Exception e) { Debug.LogError(e); }
            m_connect = null;
        }
    }
    #endregion
}
