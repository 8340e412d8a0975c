/*
 * Presentation session from the master side, with an explicit Connect call and a Connected event.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public interface IPresentationLayerMasterSession : IPresentationLayerSession
    {
        event EventHandler Connected;
        void Connect();
    }
}
