/*
 * Runs TCPConnect against a real loopback listener and checks its framing. Each packet is a
 * four-byte big-endian length covering type and body, then a four-byte type, then the body.
 * Connection events arrive as Tick calls ChangeState_FixedUpdate. Received messages pass through a
 * blocking collection the tests wait on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ALNERO.Util;
using Xunit;

public class TcpTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the operating system choose a free port, which is read back from LocalEndpoint.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly TCPConnect client = new TCPConnect();
    readonly List<string> events = new List<string>();
    readonly BlockingCollection<MsgInfo> received = new BlockingCollection<MsgInfo>();

    public TcpTests()
    {
        listener.Start();
        client.OnNetConnected = () => events.Add("connected");
        client.OnNetDisconnect = () => events.Add("disconnected");
        client.OnNetClosed = () => events.Add("closed");
        client.OnReceiveDataCall = received.Add;
    }

    public void Dispose() { listener.Stop(); }

    /// <summary>
    /// Frame(2, 20, 21) gives 0,0,0,6, 0,0,0,2, 20,21, since the length counts the body plus the
    /// four type bytes.
    /// </summary>
    static byte[] Frame(int type, params byte[] body)
    {
        var bytes = new byte[8 + body.Length];
        ArrayUtility.SetInt(bytes, body.Length + 4, 0);
        ArrayUtility.SetInt(bytes, type, 4);
        body.CopyTo(bytes, 8);
        return bytes;
    }

    NetworkStream Connect()
    {
        // AcceptTcpClient blocks until the client's connection arrives and then returns the server
        // end.
        client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        return listener.AcceptTcpClient().GetStream();
    }

    bool Tick(string expected)
    {
        // Ticks every 10 ms for up to 500 rounds, about five seconds, until the expected event
        // appears.
        for (int i = 0; i < 500 && !events.Contains(expected); i++)
        {
            client.ChangeState_FixedUpdate();
            Thread.Sleep(10);
        }
        return events.Contains(expected);
    }

    MsgInfo Next()
    {
        Assert.True(received.TryTake(out var message, 5000));
        return message;
    }

    [Fact]
    public void ConnectsReceivesPacketsSendsAndSeesThePeerClose()
    {
        var peer = Connect();
        // Before any tick the client still reports enNone. A second tick after "connected" raises
        // no repeat event.
        Assert.Equal(ENNetState.enNone, client.Send(new byte[] { 9 }, 9));
        Assert.True(Tick("connected"));
        client.ChangeState_FixedUpdate();
        Assert.Single(events);

        // Three cases must each arrive whole and in order: two frames in one write, a frame split
        // inside its type field with a pause between halves, and a frame with an empty body.
        peer.Write(Frame(1, 10).Concat(Frame(2, 20, 21)).ToArray());
        var split = Frame(3, 30, 31, 32);
        peer.Write(split, 0, 5);
        Thread.Sleep(50);
        peer.Write(split, 5, split.Length - 5);
        peer.Write(Frame(4));
        foreach (var (type, body) in new[] { (1, new byte[] { 10 }), (2, new byte[] { 20, 21 }), (3, new byte[] { 30, 31, 32 }), (4, new byte[0]) })
        {
            var message = Next();
            Assert.Equal(type, message.MsgType);
            Assert.Equal(body, message.MsgBytes);
        }

        // Sending three bytes as type 5 produces length 7 (3 + 4), then type 5, then the body.
        Assert.Equal(ENNetState.enConnected, client.Send(new byte[] { 1, 2, 3 }, 5));
        var sent = new byte[11];
        for (int read = 0; read < sent.Length;) read += peer.Read(sent, read, sent.Length - read);
        Assert.Equal(new byte[] { 0, 0, 0, 7, 0, 0, 0, 5, 1, 2, 3 }, sent);

        // Half a frame followed by a close ends in a disconnect. After reconnecting, the next
        // messages are types 6 and 7, so the partial bytes never surface as a message.
        peer.Write(Frame(5, 50), 0, 5);
        peer.Close();
        Assert.True(Tick("disconnected"));

        events.Clear();
        peer = Connect();
        Assert.True(Tick("connected"));
        foreach (var type in new[] { 6, 7 })
        {
            peer.Write(Frame(type, (byte)type));
            var message = Next();
            Assert.Equal(type, message.MsgType);
            Assert.Equal(new[] { (byte)type }, message.MsgBytes);
        }
    }

    [Fact]
    public void CloseIsReportedAndAnOversizedPacketDisconnects()
    {
        // Closed before the first tick, while no receive is pending: a receive that the close ends
        // records a disconnect, and the last state recorded before a tick is the one it sees.
        var recorded = typeof(TCPConnect).GetProperty("m_newState", BindingFlags.NonPublic | BindingFlags.Instance);
        Connect();
        Assert.True(SpinWait.SpinUntil(() => (ENNetState)recorded.GetValue(client) == ENNetState.enConnected, 5000));
        client.Close();
        Assert.True(Tick("closed"));
        // Once closed, Send reports enClosed instead of sending.
        Assert.Equal(ENNetState.enClosed, client.Send(new byte[] { 1 }, 1));

        events.Clear();
        var peer = Connect();
        Assert.True(Tick("connected"));
        // A frame with a 200000-byte body makes the client disconnect without delivering any
        // message.
        peer.Write(Frame(1, new byte[200000]));
        Assert.True(Tick("disconnected"));
        Assert.Empty(received);
    }
}
