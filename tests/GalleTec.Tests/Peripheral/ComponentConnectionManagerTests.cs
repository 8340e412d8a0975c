using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Tests.InterCom;
using Xunit;
using Oss = GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;

namespace GalleTec.Tests.Peripheral;

public class ComponentConnectionManagerTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    private static TaskCompletionSource<T> Signal<T>() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// The stamp is 12 bytes, the UID 10 and the key 16. The server below is built from these same
    /// three arrays.
    /// </summary>
    private static ComponentConnectionSettingsOss Settings(NetworkAddress address) => new()
    {
        address = address,
        stamp = Enumerable.Range(1, 12).Select(b => (byte)b).ToArray(),
        uid = Enumerable.Range(0x20, 10).Select(b => (byte)b).ToArray(),
        deviceKey = Enumerable.Range(0x40, 16).Select(b => (byte)b).ToArray(),
    };

    [Fact]
    public async Task OssCommand_IsAnsweredOverTheEncryptedComponentConnection()
    {
        using var link = new LinkedServices();
        var settings = Settings(link.A.LocalAddress);
        var server = link.A.CreateServer(InterComPort.OssProtocol, new AesGrain128OssSettings(settings.stamp, settings.uid, settings.deviceKey));
        server.ClientConnected += (_, e) => e.Connection.PacketReceived += (_, p) =>
        {
            // Whatever arrives, the server replies with the serial-number code and sixteen bytes
            // of 3. These are read back as a string of sixteen '3' characters.
            var reply = new byte[] { (byte)Oss.DeviceCommandResponseCode.ReadSerialNumber }.Concat(Enumerable.Repeat((byte)3, 16)).ToArray();
            e.Connection.Send(reply, 0, reply.Length);
        };
        var manager = new ComponentConnectionManagerOss(link.B);
        var connected = Signal<bool>();
        manager.Connected += (_, _) => connected.TrySetResult(true);

        manager.Connect(settings);
        await connected.Task.WaitAsync(Wait);
        var response = await manager.SendReceive<Oss.Responses.ReadSerialNumberResponse>(new Oss.Commands.ReadSerialNumberCommand()).WaitAsync(Wait);

        Assert.Equal(new string('3', 16), response.SerialNumber);
    }

    [Fact]
    public async Task ConnectionThatCantBeOpened_IsReportedAsConnectFailedAndThroughTheInterfaceAsDisconnected()
    {
        using var link = new LinkedServices();
        var manager = new ComponentConnectionManagerOss(link.B);
        var failed = Signal<bool>();
        var disconnected = Signal<bool>();
        // Handlers are attached before connecting, so a failure raised during ConnectAsync is
        // seen. The failure must also show as Disconnected on the interface.
        manager.ConnectFailed += (_, _) => failed.TrySetResult(true);
        ((IComponentConnectionManager<Oss.Responses.DeviceResponse, Oss.Commands.DeviceCommand, ComponentConnectionSettingsOss>)manager)
            .Disconnected += (_, _) => disconnected.TrySetResult(true);

        // Nothing on the link serves the OSS port at this address, so the open fails.
        await manager.ConnectAsync(Settings(new NetworkAddress(0x1000C)));

        await failed.Task.WaitAsync(Wait);
        await disconnected.Task.WaitAsync(Wait);
        Assert.False(manager.IsConnected);
    }
}
