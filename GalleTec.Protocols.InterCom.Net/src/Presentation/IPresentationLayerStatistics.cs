/*
 * Read-only presentation layer counters, grouped by Category attribute into RX (data PDUs, missing
 * cryptos, unexpected types, bad check bytes) and TX (PDUs sent).
 */
using System.ComponentModel;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public interface IPresentationLayerStatistics
    {
        [Category("RX")]
        int DataPdusReceived { get; }
        [Category("RX")]
        int MissingCryptos { get; }
        [Category("RX")]
        int UnexpectedTypes { get; }
        [Category("RX")]
        int BadCheckBytes { get; }
        [Category("TX")]
        int PdusSent { get; }
    }
}
