/*
 * Adds an explicit connect and disconnect lifecycle, with matching events, to a connection that
 * the caller opens.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Network;

namespace GalleTec.Protocols.InterCom.Service
{
    public interface IClientConnection : IConnection
    {
        event EventHandler Connected;

        event EventHandler Disconnected;

        void Connect();

        void Disconnect();
    }
}
