/*
 * Physical layer adding BytesReceived, which delivers received bytes as arrays.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Physical
{
    public interface IBlePhysicalLayer : IPhysicalLayer
    {
        event EventHandler<DataEventArgs<byte[]>> BytesReceived;
    }
}
