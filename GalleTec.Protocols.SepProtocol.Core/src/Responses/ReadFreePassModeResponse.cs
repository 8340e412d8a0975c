/*
 * Decodes a one-byte free-pass mode reply as FreepassMode.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadFreePassModeResponse : DeviceResponse
    {
        /// <summary>
        /// Nothing assigns this field, so it stays 0 and FreepassMode always reads byte 0.
        /// </summary>
        private int freepassIndex;

        public FreepassMode FreepassMode => (FreepassMode)this.Data[this.freepassIndex];

        public ReadFreePassModeResponse()
          : base(DeviceCommandResponseCode.ReadFreePassMode, new byte[1])
        {
        }
    }
}
