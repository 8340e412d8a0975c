/*
 * Master-side session whose Connect takes a PacketBuffer and which exposes a Connected event.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Session
{
    public interface ISessionLayerMasterSession : ISessionLayerSession
    {
        event EventHandler Connected;
        void Connect(PacketBuffer buffer);
    }
}
