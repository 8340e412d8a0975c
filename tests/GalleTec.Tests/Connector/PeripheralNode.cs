using System.Diagnostics;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.InterCom.Stack;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Tests.InterCom;

namespace GalleTec.Tests.Connector;

/// <summary>A pseudo-terminal pair from socat: what is written to one end is read from the other.</summary>
internal sealed class PtyPair : IDisposable
{
    private readonly Process socat;
    private readonly DirectoryInfo folder = Directory.CreateTempSubdirectory("pty");

    public PtyPair()
    {
        socat = Process.Start("socat", $"pty,rawer,link={folder.FullName}/a pty,rawer,link={folder.FullName}/b");
        A = Device("a");
        B = Device("b");
    }

    /// <summary>The /dev/pts path of each end, as a serial port is named.</summary>
    public string A { get; }
    public string B { get; }

    private string Device(string link)
    {
        var path = Path.Combine(folder.FullName, link);
        for (var i = 0; i < 100 && !File.Exists(path); i++)
            Thread.Sleep(20);
        return File.ResolveLinkTarget(path, true).FullName;
    }

    public void Dispose()
    {
        socat.Kill();
        socat.WaitForExit();
        folder.Delete(true);
    }
}

/// <summary>
/// The peripheral: an InterCom node on the far end of the serial line that answers the peripheral
/// protocol with the telegram classes, and has a second, in-memory link to the components behind it.
/// </summary>
internal sealed class PeripheralNode : IDisposable
{
    private readonly PresentationLayer presentation;

    public PeripheralNode(string port, Func<PeripheralCommandBase, byte[]> answer)
    {
        MemoryPhysicalLayer own;
        (own, ComponentLine) = MemoryPhysicalLayer.Pair();
        presentation = new PresentationLayer(new SessionLayer(new TransportLayer(new NetworkLayer(
            new SerialDataLinkLayer(new SerialPortPhysicalLayer(port)), new SerialDataLinkLayer(own)) { LocalAddress = Address })));
        presentation.RegisterServer((int)InterComPort.PeripheralProtocol, EncryptionSettings.AesGrain128).SessionConnected += (_, e) =>
            e.Data.DataReceived += (_, d) =>
            {
                var reply = answer(PeripheralCommandFactory.Instance.CreateCommand(new PacketReceivedEventArgs(d.Data).Data.ToArray()));
                e.Data.WriteData(PacketBuffer.CreateFromAppData(reply, 0, reply.Length));
            };
        presentation.Start();
    }

    public NetworkAddress Address { get; } = new(0x3000A);

    public MemoryPhysicalLayer ComponentLine { get; }

    public void Dispose() => presentation.Stop();
}
