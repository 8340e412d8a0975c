/*
 * Reads the signal strength byte as signed, so 0xC4 becomes -60 instead of 196.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadBleRssiResponse : DeviceResponse
    {
        public int Rssi { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Rssi = (sbyte)reader.ReadByte();
        }
    }
}
