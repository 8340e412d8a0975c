/*
 * Session layer contract: creates master sessions to an address and port with a keep-alive
 * timeout, and announces connected sessions through SessionConnected.
 */
using GalleTec.Protocols.InterCom.Net.Network;
using System;

namespace GalleTec.Protocols.InterCom.Net.Session
{
    public interface ISessionLayer : ILayer, IDisposable, IStatisticsProvider<ISessionLayerStatistics>
    {
        event EventHandler<SessionConnectedEventArgs> SessionConnected;

        ISessionLayerMasterSession CreateSession(NetworkAddress destination, int port, TimeSpan keepAliveTimeout);
    }
}
