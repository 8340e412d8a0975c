/*
 * Presentation layer contract: a disposable layer that reports statistics, opens master sessions
 * with chosen encryption settings, and registers or unregisters port servers.
 */
using GalleTec.Protocols.InterCom.Net.Network;
using System;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public interface IPresentationLayer : ILayer, IDisposable, IStatisticsProvider<IPresentationLayerStatistics>
    {
        IPresentationLayerMasterSession CreateSession(NetworkAddress destination, int port, TimeSpan keepAliveTimeout, EncryptionSettings encryptionSettings);
        /// <summary>
        /// Because of params, a server can be registered with zero, one or several accepted
        /// encryption settings.
        /// </summary>
        IPresentationLayerServer RegisterServer(int port, params EncryptionSettings[] supportedEncryptions);
        void UnregisterServer(IPresentationLayerServer server);
    }
}
