// Device stand-in: the line between the OssAccess peripheral stand-in and the component behind it,
// both in this process. What one end sends is received by the other, byte by byte.
using GalleTec.Protocols.InterCom.Net.Physical;
using GalleTec.Utility.Core;

namespace OssPeripheral;

internal sealed class MemoryLine : IPhysicalLayer
{
    private readonly object line;
    private MemoryLine peer;

    private MemoryLine(object line) => this.line = line;

    public event EventHandler<DataEventArgs<byte>> ByteReceived;

    public bool IsOccupied => false;

    public static (MemoryLine, MemoryLine) Pair()
    {
        var line = new object();
        var a = new MemoryLine(line);
        var b = new MemoryLine(line);
        a.peer = b;
        b.peer = a;
        return (a, b);
    }

    public void Start()
    {
    }

    public void Stop()
    {
    }

    public void Dispose()
    {
    }

    public void SendByte(byte value) => SendBytes(new[] { value }, 0, 1);

    public void SendBytes(byte[] data, int offset, int length)
    {
        lock (line)
        {
            try
            {
                for (var i = offset; i < offset + length; i++)
                    peer.ByteReceived?.Invoke(peer, new DataEventArgs<byte>(data[i]));
            }
            catch (InvalidOperationException)
            {
                // the other end's stack was stopped
            }
        }
    }
}
