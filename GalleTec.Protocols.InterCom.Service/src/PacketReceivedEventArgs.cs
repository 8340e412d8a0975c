/*
 * Exposes a received packet's application bytes as an array segment over the packet's raw buffer,
 * without copying them.
 */
using System;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;

namespace GalleTec.Protocols.InterCom.Service
{
    public class PacketReceivedEventArgs : EventArgs
    {
        public PacketReceivedEventArgs(PacketBuffer buffer)
        {
            Data = new ArraySegment<byte>(buffer.RawData, 13, buffer.AppDataLength);
        }

        public ArraySegment<byte> Data { get; private set; }
    }
}
