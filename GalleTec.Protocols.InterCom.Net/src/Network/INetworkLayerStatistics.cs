/*
 * Read-only network layer counters; CategoryAttribute groups them under TX, RX and Routing, and
 * the Routing pair counts forwarded PDUs and PDUs counted under PdusNoForwarding.
 */
using System.ComponentModel;

namespace GalleTec.Protocols.InterCom.Net.Network
{
    public interface INetworkLayerStatistics
    {
        [Category("TX")]
        int PdusSent { get; }

        [Category("TX")]
        int DiscoveryRequestsSent { get; }

        [Category("RX")]
        int DiscoveryRequestsReceived { get; }

        [Category("RX")]
        int PdusReceived { get; }

        [Category("RX")]
        int PduErrors { get; }

        [Category("Routing")]
        int PdusForwarded { get; }

        [Category("Routing")]
        int PdusNoForwarding { get; }
    }
}
