/*
 * Contract for a listening endpoint bound to one port, which reports each accepted client through
 * an event and can be closed.
 */
using System;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;

namespace GalleTec.Protocols.InterCom.Service
{
    public interface IInterComServer
    {
        event EventHandler<ClientConnectedEventArgs> ClientConnected;

        InterComPort Port { get;}

        void Close();
    }
}
