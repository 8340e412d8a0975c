/*
 * Contract for an established session: send raw application bytes, receive packets through an
 * event, learn the remote address, and close.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Network;

namespace GalleTec.Protocols.InterCom.Service
{
    public interface IConnection
    {
        event EventHandler<PacketReceivedEventArgs> PacketReceived;

        event EventHandler Closed;

        NetworkAddress RemoteAddress { get; }

        void Send(byte[] buffer, int offset, int count);

        void Close();
    }
}
