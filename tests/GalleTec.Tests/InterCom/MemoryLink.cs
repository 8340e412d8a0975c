using GalleTec.Protocols.InterCom.Net.Physical;
using GalleTec.Protocols.InterCom.Net.Utilities;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Utility.Core;

namespace GalleTec.Tests.InterCom;

/// <summary>One end of an in-memory serial line; each SendBytes of the data link layer is one frame.</summary>
internal sealed class MemoryPhysicalLayer : IPhysicalLayer
{
    private readonly object line;
    private MemoryPhysicalLayer peer;

    private MemoryPhysicalLayer(object line) => this.line = line;

    public event EventHandler<DataEventArgs<byte>> ByteReceived;

    /// <summary>Gets each frame this end sends; returns what arrives at the other end, or null when it is lost.</summary>
    public Func<byte[], byte[]> Wire { get; set; } = frame => frame;

    public List<byte[]> Sent { get; } = new();

    public bool IsOccupied => false;

    public static (MemoryPhysicalLayer, MemoryPhysicalLayer) Pair()
    {
        var line = new object();
        var a = new MemoryPhysicalLayer(line);
        var b = new MemoryPhysicalLayer(line);
        a.peer = b;
        b.peer = a;
        return (a, b);
    }

    public void Start() { }

    public void Stop() { }

    public void Dispose() { }

    public void SendByte(byte value) => SendBytes(new[] { value }, 0, 1);

    public void SendBytes(byte[] data, int offset, int length)
    {
        lock (line)
        {
            var frame = data.Skip(offset).Take(length).ToArray();
            Sent.Add(frame);
            frame = Wire(frame);
            try
            {
                foreach (var value in frame ?? Array.Empty<byte>())
                    peer.ByteReceived?.Invoke(peer, new DataEventArgs<byte>(value));
            }
            catch (InvalidOperationException)
            {
                // the receiving stack was stopped
            }
        }
    }
}

/// <summary>A frame as the serial data link layer puts it on the line: COBS, CRC-8 last, a zero after it.</summary>
internal static class Frame
{
    public static byte[] Decode(byte[] wire)
    {
        var raw = wire.Take(wire.Length - 1).ToArray();
        for (var i = 0; i < raw.Length;)
        {
            var code = raw[i];
            raw[i] = 0;
            i += code;
        }
        return raw;
    }

    public static byte[] Encode(byte[] raw)
    {
        var wire = raw.Concat(new byte[] { 0 }).ToArray();
        var code = 0;
        for (var i = 1; i < raw.Length; i++)
        {
            if (wire[i] == 0)
            {
                wire[code] = (byte)(i - code);
                code = i;
            }
        }
        wire[code] = (byte)(raw.Length - code);
        return wire;
    }

    public static bool IsAck(byte[] wire) => wire.Length == 14;

    public static int SessionType(byte[] wire) => Decode(wire)[12] >> 4;

    public static int PresentationType(byte[] wire) => Decode(wire)[12] & 0xF;

    /// <summary>Spoils the presentation check byte and mends the CRC, so only the presentation layer can tell.</summary>
    public static byte[] BreakCheckByte(byte[] wire)
    {
        var raw = Decode(wire);
        raw[^2] ^= 0x5A;
        raw[^1] = Crc8.Compute(raw, 1, raw.Length - 2);
        return Encode(raw);
    }
}

internal sealed class TestInterComService : InterComServiceBase
{
    public TestInterComService(ulong address, IPhysicalLayer physicalLayer)
        : base(new NetworkAddress(address), "Test", physicalLayer)
    {
    }
}

/// <summary>Two started InterCom services joined by a memory line: A serves, B connects.</summary>
internal sealed class LinkedServices : IDisposable
{
    public LinkedServices()
    {
        (LineA, LineB) = MemoryPhysicalLayer.Pair();
        A = new TestInterComService(0x1000A, LineA);
        B = new TestInterComService(0x1000B, LineB);
        A.Start();
        B.Start();
    }

    public MemoryPhysicalLayer LineA { get; }
    public MemoryPhysicalLayer LineB { get; }
    public TestInterComService A { get; }
    public TestInterComService B { get; }

    public void Dispose()
    {
        B.Stop();
        A.Stop();
    }
}
