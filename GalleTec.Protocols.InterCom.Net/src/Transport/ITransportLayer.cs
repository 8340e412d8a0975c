/*
 * Transport layer contract: sends PDUs with a retry count under a settable acknowledgement
 * timeout, reports each send through PduSent with a bool result, and delivers received buffers
 * through PduReceived.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Transport
{
    public interface ITransportLayer : ILayer, IDisposable, IStatisticsProvider<ITransportLayerStatistics>
    {
        TimeSpan AckTimeout { get; set; }
        event EventHandler<DataEventArgs<bool>> PduSent;
        event EventHandler<DataEventArgs<PacketBuffer>> PduReceived;

        void SendPdu(PacketBuffer buffer, int retryCount);
    }
}
