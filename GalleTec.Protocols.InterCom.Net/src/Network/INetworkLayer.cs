/*
 * Contract for the network layer: it sends and receives PDUs, holds the local address and software
 * version, runs a timed discovery whose results arrive as DiscoveryResponse arrays through
 * DiscoveryCompleted, and fetches a remote node's routing table through a callback, optionally
 * with an exception handler.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Network
{
    public interface INetworkLayer : ILayer, IDisposable, IStatisticsProvider<INetworkLayerStatistics>
    {
        event EventHandler<DataEventArgs<PacketBuffer>> PduReceived;
        event EventHandler<DataEventArgs<DiscoveryResponse[]>> DiscoveryCompleted;

        NetworkAddress LocalAddress { get; set; }
        string SoftwareVersion { get; set; }

        void SendPdu(PacketBuffer buffer);
        void Discover(TimeSpan timeout);
        void SendRoutingTableRequest(NetworkAddress destination, Action<IRoutingTable> action);
        void SendRoutingTableRequest(NetworkAddress destination, Action<IRoutingTable> action, Action<Exception> exceptionHandler);
    }
}
