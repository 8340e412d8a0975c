using System;

namespace GalleTec.Protocols.InterCom.Net.Physical
{
    public interface IPhysicalLayer : ILayer, IDisposable
    {
        event EventHandler<DataEventArgs<byte>> ByteReceived;

        /// <summary>
        /// Returns true if some transmission is currently
        /// in progress, otherwise false.
        /// </summary>
        bool IsOccupied { get; }

        void SendByte(byte value);
        /// <summary>
        /// Sends length bytes of data starting at offset; offset plus length must stay within data.
        /// </summary>
        void SendBytes(byte[] data, int offset, int length);
    }
}
