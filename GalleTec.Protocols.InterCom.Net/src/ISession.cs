/*
 * Contract for one session with a remote address on a port: data goes out through WriteData and
 * arrives through DataReceived, and Disconnected is its closing event.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Session;

namespace GalleTec.Protocols.InterCom.Net
{
    public interface ISession
    {
        event EventHandler Disconnected;
        event EventHandler<DataEventArgs<PacketBuffer>> DataReceived;

        NetworkAddress RemoteAddress { get; }
        int Port { get; }
        SessionDirection Direction { get; }

        void WriteData(PacketBuffer data);
        void Disconnect();
    }
}
