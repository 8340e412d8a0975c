/*
 * Listening endpoint bound to one port that reports newly connected presentation sessions through
 * an event.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public interface IPresentationLayerServer
    {
        event EventHandler<DataEventArgs<IPresentationLayerSession>> SessionConnected;
        int Port { get; }
    }
}
