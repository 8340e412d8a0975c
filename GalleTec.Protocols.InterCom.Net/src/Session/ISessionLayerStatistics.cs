/*
 * Read-only session layer counters, grouped by Category attribute into TX, RX and a separate
 * Sessions group. TX covers PDUs sent, keep-alives sent and timed out, sessions opened and closed,
 * and the send queue size. RX covers received sessions, data PDUs, duplicates, disconnects,
 * unexpected acks, bad and unknown PDUs, and session errors.
 */
using System.ComponentModel;

namespace GalleTec.Protocols.InterCom.Net.Session
{
    public interface ISessionLayerStatistics
    {
        [Category("TX")]
        int PdusSent { get; }
        [Category("RX")]
        int UnexpectedAcks { get; }
        [Category("RX")]
        int BadPdus { get; }
        [Category("RX")]
        int SessionsReceieved { get; }
        [Category("RX")]
        int DataPdusReceived { get; }
        [Category("RX")]
        int DuplicatesReceived { get; }
        [Category("RX")]
        int DisconnectsReceived { get; }
        [Category("RX")]
        int UnknownPdus { get; }
        [Category("RX")]
        int SessionErrors { get; }
        [Category("TX")]
        int KeepAlivesSent { get; }
        [Category("TX")]
        int KeepAliveTimeouts { get; }
        [Category("TX")]
        int SessionsOpened { get; }
        [Category("TX")]
        int SessionsClosed { get; }
        [Category("TX")]
        int SendQueueSize { get; }
        /// <summary>
        /// SessionCount is the only member in the Sessions category, so it shows apart from the RX
        /// and TX counters.
        /// </summary>
        [Category("Sessions")]
        int SessionCount { get; }
    }
}
