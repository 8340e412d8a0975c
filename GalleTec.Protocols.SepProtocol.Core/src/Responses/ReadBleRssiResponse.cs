/*
 * Decodes a one-byte signal strength reply.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ReadBleRssiResponse : DeviceResponse
    {
        public ReadBleRssiResponse()
          : base(DeviceCommandResponseCode.ReadBleRssi, new byte[1])
        {
        }

        /// <summary>
        /// The byte is read as signed, so 0xC4 gives -60.
        /// </summary>
        public int Rssi => (int)(sbyte)this.Data[0];
    }
}
