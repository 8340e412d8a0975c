/*
 * Read-only counters a data link layer reports through GetStatistics; their CategoryAttribute
 * values group the transmit and receive figures under TX and RX in a property grid or similar
 * browser.
 */
using System.ComponentModel;

namespace GalleTec.Protocols.InterCom.Net.DataLink
{
    public interface IDataLinkLayerStatistics
    {
        [Category("TX")]
        int PacketsSent { get; }

        [Category("TX")]
        int TxThroughput { get; }

        [Category("RX")]
        int PacketsReceived { get; }

        [Category("RX")]
        int CrcErrors { get; }

        [Category("RX")]
        int BadPackets { get; }

        [Category("TX")]
        int AvgWaitTime { get; }

        [Category("TX")]
        int MaxWaitTime { get; }

        [Category("RX")]
        int RxThroughput { get; }
    }
}
