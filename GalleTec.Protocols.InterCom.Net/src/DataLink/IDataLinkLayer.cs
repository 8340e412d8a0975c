/*
 * Contract for a link layer that sends PacketBuffer frames, raises PacketReceived for incoming
 * frames and reports statistics.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Physical;

namespace GalleTec.Protocols.InterCom.Net.DataLink
{
    public interface IDataLinkLayer : ILayer, IDisposable, IStatisticsProvider<IDataLinkLayerStatistics>
    {
        event EventHandler<DataEventArgs<PacketBuffer>> PacketReceived;

        void SendPacket(PacketBuffer packet);
    }
}
