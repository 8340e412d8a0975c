/*
 * Carries the connection that a server reports to its subscribers when it accepts a session. It is
 * read-only after construction.
 */
using System;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;

namespace GalleTec.Protocols.InterCom.Service
{
    public class ClientConnectedEventArgs : EventArgs
    {
        public ClientConnectedEventArgs(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; private set; }
    }
}
