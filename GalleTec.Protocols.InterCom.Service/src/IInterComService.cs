/*
 * Public surface of the stack: start and stop it, and run timed discovery whose results arrive
 * through DiscoveryCompleted. It also requests a node's routing table with success and error
 * callbacks, reads data-link statistics, and opens servers or outgoing connections on a port with
 * chosen encryption.
 */
using System;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;

namespace GalleTec.Protocols.InterCom.Service
{
    public interface IInterComService
    {
        event EventHandler<DataEventArgs<DiscoveryResponse[]>> DiscoveryCompleted;

        void Start();

        void Stop();

        void Discover(TimeSpan timeout);

        void SendRoutingTableRequest(NetworkAddress destination, Action<IRoutingTable> action, Action<Exception> exceptionHandler);

        IDataLinkLayerStatistics Statistics { get; }

        IInterComServer CreateServer(InterComPort listenPort, params EncryptionSettings[] supportedEncryptions);

        IClientConnection CreateConnection(NetworkAddress destination, InterComPort port, EncryptionSettings encryption);
    }
}
