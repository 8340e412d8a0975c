/*
 * Exercises two InterCom stacks joined by an in-memory line whose Wire hook can log, drop or alter
 * each frame. An AES-Grain128 session must negotiate keys and carry its data only encrypted. A
 * lost data frame or a lost acknowledgement must be resent, with each packet delivered once and in
 * order. A spoiled presentation check byte must end the session on both sides, and keep-alives
 * must hold an idle session until the line is cut. In the linked-service tests B always connects
 * to a server on A's address.
 */
using System.Text;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.InterCom.Stack;
using Xunit;

namespace GalleTec.Tests.InterCom;

public class InterComStackTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

    private static TaskCompletionSource<T> Signal<T>() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Wraps the wire so the first frame that matches which is dropped (null) and lost completes.
    /// Once lost is completed, its check short-circuits and every later frame passes.
    /// </summary>
    private static Func<byte[], byte[]> LoseFirst(Func<byte[], bool> which, TaskCompletionSource<bool> lost) =>
        f => !lost.Task.IsCompleted && which(f) && lost.TrySetResult(true) ? null : f;

    /// <summary>
    /// Opens a client from B to A's peripheral-protocol port and returns only after Connected
    /// fires, so callers send on an established session.
    /// </summary>
    private static async Task<IClientConnection> ConnectAsync(LinkedServices link, EncryptionSettings encryption)
    {
        var client = link.B.CreateConnection(link.A.LocalAddress, InterComPort.PeripheralProtocol, encryption);
        var connected = Signal<bool>();
        client.Connected += (_, _) => connected.TrySetResult(true);
        client.Connect();
        await connected.Task.WaitAsync(Wait);
        return client;
    }

    [Fact]
    public async Task Message_GoesBothWaysOverANegotiatedAesGrain128Session()
    {
        using var link = new LinkedServices();
        var server = link.A.CreateServer(InterComPort.PeripheralProtocol, EncryptionSettings.AesGrain128);
        // The server echoes each packet reversed, so the reply proves the message reached the
        // server and came back.
        server.ClientConnected += (_, e) => e.Connection.PacketReceived += (_, p) =>
        {
            var request = p.Data.ToArray();
            e.Connection.Send(request.Reverse().ToArray(), 0, request.Length);
        };

        var client = await ConnectAsync(link, EncryptionSettings.AesGrain128);
        var reply = Signal<byte[]>();
        client.PacketReceived += (_, p) => reply.TrySetResult(p.Data.ToArray());
        var message = Encoding.ASCII.GetBytes("read serial number");
        client.Send(message, 0, message.Length);

        Assert.Equal(message.Reverse(), await reply.Task.WaitAsync(Wait));
        // Every frame either side sent except acknowledgements, taken from the lines' Sent logs.
        var sessionFrames = link.LineB.Sent.Concat(link.LineA.Sent).Where(f => !Frame.IsAck(f)).ToList();
        Assert.Contains(sessionFrames, f => Frame.PresentationType(f) == 1);  // key request
        Assert.Contains(sessionFrames, f => Frame.PresentationType(f) == 2);  // key response
        // The application data travel encrypted, never in the clear.
        Assert.Contains(sessionFrames, f => Frame.SessionType(f) == 2 && Frame.PresentationType(f) == 3);
        // Decoding the COBS framing of any frame never shows the request text.
        Assert.DoesNotContain(sessionFrames, f => Encoding.ASCII.GetString(Frame.Decode(f)).Contains("serial"));
    }

    [Fact]
    public async Task LostFrameOrLostAck_IsSentAgainAndDeliveredOnce()
    {
        using var link = new LinkedServices();
        var received = new List<string>();
        var third = Signal<bool>();
        var server = link.A.CreateServer(InterComPort.PeripheralProtocol, EncryptionSettings.None);
        server.ClientConnected += (_, e) => e.Connection.PacketReceived += (_, p) =>
        {
            received.Add(Encoding.ASCII.GetString(p.Data.ToArray()));
            if (received.Count == 3) third.TrySetResult(true);
        };
        var client = await ConnectAsync(link, EncryptionSettings.None);
        var dataLost = Signal<bool>();
        var ackLost = Signal<bool>();
        // The client's first data frame is dropped. Only after that loss is the server's next
        // acknowledgement dropped as well.
        link.LineB.Wire = LoseFirst(f => !Frame.IsAck(f) && Frame.SessionType(f) == 2, dataLost);
        link.LineA.Wire = LoseFirst(f => dataLost.Task.IsCompleted && Frame.IsAck(f), ackLost);

        // "one" is lost, then its acknowledgement; "two" and "six" wait behind it.
        foreach (var text in new[] { "one", "two", "six" })
            client.Send(Encoding.ASCII.GetBytes(text), 0, 3);

        await third.Task.WaitAsync(Wait);
        Assert.Equal(new[] { "one", "two", "six" }, received);
        Assert.True(dataLost.Task.IsCompleted && ackLost.Task.IsCompleted);
        // Five data frames are sent: the three texts plus two resends of "one", one for the lost
        // frame and one for the lost acknowledgement. The receiver still delivers each text once.
        Assert.Equal(5, link.LineB.Sent.Count(f => !Frame.IsAck(f) && Frame.SessionType(f) == 2));
    }

    [Fact]
    public async Task BrokenCheckByte_IsRefusedAndEndsTheSession()
    {
        using var link = new LinkedServices();
        var received = 0;
        var serverClosed = Signal<bool>();
        var server = link.A.CreateServer(InterComPort.PeripheralProtocol, EncryptionSettings.None);
        server.ClientConnected += (_, e) =>
        {
            e.Connection.PacketReceived += (_, _) => received++;
            e.Connection.Closed += (_, _) => serverClosed.TrySetResult(true);
        };
        var client = await ConnectAsync(link, EncryptionSettings.None);
        var clientDisconnected = Signal<bool>();
        client.Disconnected += (_, _) => clientDisconnected.TrySetResult(true);

        // Every data frame from the client gets a spoiled check byte with a mended CRC.
        link.LineB.Wire = f => !Frame.IsAck(f) && Frame.SessionType(f) == 2 ? Frame.BreakCheckByte(f) : f;
        client.Send(new byte[] { 1, 2, 3 }, 0, 3);

        await serverClosed.Task.WaitAsync(Wait);
        await clientDisconnected.Task.WaitAsync(Wait);
        // The spoiled packet never reaches the server's handler.
        Assert.Equal(0, received);
    }

    [Fact]
    public async Task KeepAlive_HoldsAnIdleSessionAndEndsItWhenTheLineIsCut()
    {
        var (lineA, lineB) = MemoryPhysicalLayer.Pair();
        // Bare session stacks with a 50 ms acknowledgement timeout, so keep-alives are seen
        // without the service layer.
        SessionLayer Stack(ulong address, MemoryPhysicalLayer line) =>
            new(new TransportLayer(new NetworkLayer(new SerialDataLinkLayer(line)) { LocalAddress = new NetworkAddress(address) })
            {
                AckTimeout = TimeSpan.FromMilliseconds(50)
            });
        var slave = Stack(0x2000A, lineA);
        var master = Stack(0x2000B, lineB);
        slave.Start();
        master.Start();
        try
        {
            // The 1000 ms here is the timeout that the longest gap is compared with below.
            var session = master.CreateSession(new NetworkAddress(0x2000A), 1, TimeSpan.FromMilliseconds(1000));
            // The line is never quiet for the whole keep-alive timeout (a serial reader pauses then).
            var last = DateTime.UtcNow;
            var longest = TimeSpan.Zero;
            // Records the longest pause between frames the master sends.
            lineB.Wire = f =>
            {
                var now = DateTime.UtcNow;
                longest = now - last > longest ? now - last : longest;
                last = now;
                return f;
            };
            var connected = Signal<bool>();
            var disconnected = Signal<bool>();
            session.Connected += (_, _) => connected.TrySetResult(true);
            session.Disconnected += (_, _) => disconnected.TrySetResult(true);
            session.Connect(new PacketBuffer { PrsDataLength = 1 });
            await connected.Task.WaitAsync(Wait);

            // 2.5 s idle spans more than two keep-alive timeouts, so the session survives only if
            // keep-alives flow.
            await Task.Delay(2500);
            Assert.False(disconnected.Task.IsCompleted);
            Assert.True(longest < TimeSpan.FromMilliseconds(1000), $"line quiet for {longest}");
            Assert.True(master.KeepAlivesSent >= 2);
            Assert.Equal(1, slave.SessionCount);

            // Dropping every master frame cuts the line. The master then counts one keep-alive
            // timeout and drops its session.
            lineB.Wire = _ => null;
            await disconnected.Task.WaitAsync(Wait);
            Assert.Equal(1, master.KeepAliveTimeouts);
            Assert.Equal(0, master.SessionCount);
        }
        finally
        {
            master.Stop();
            slave.Stop();
        }
    }
}
