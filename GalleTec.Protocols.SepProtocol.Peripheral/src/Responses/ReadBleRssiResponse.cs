/*
 * Reply carrying one signal strength byte; it is parsed only.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadBleRssiResponse : PeripheralResponseBase
    {
        public ReadBleRssiResponse() :
            base(CommandCode.ReadBleRssi, 1)
        {
        }

        public int Rssi { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // The sbyte cast reads the byte as signed, so 0xC4 becomes -60 rather than 196.
            this.Rssi = (sbyte) reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
        }
    }
}
