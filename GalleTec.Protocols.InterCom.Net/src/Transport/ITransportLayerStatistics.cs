/*
 * Read-only transport counters, grouped by Category attribute into TX (PDUs sent, retried, failed)
 * and RX (PDUs received, bad acknowledgements).
 */
using System.ComponentModel;

namespace GalleTec.Protocols.InterCom.Net.Transport
{
    public interface ITransportLayerStatistics
    {
        [Category("TX")]
        int PdusSent { get; }
        [Category("RX")]
        int PdusReceived { get; }
        [Category("RX")]
        int BadAcks { get; }
        [Category("TX")]
        int PduRetries { get; }
        [Category("TX")]
        int PdusFailed { get; }
    }
}
