/*
 * Event data that carries an ISessionLayerSession and a PacketBuffer, both set once by the
 * constructor.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Network;

namespace GalleTec.Protocols.InterCom.Net.Session
{
    public class SessionConnectedEventArgs : EventArgs
    {
        public SessionConnectedEventArgs(ISessionLayerSession session, PacketBuffer buffer)
        {
            Session = session;
            Buffer = buffer;
        }

        public ISessionLayerSession Session { get; private set; }
        public PacketBuffer Buffer { get; private set; }
    }
}
