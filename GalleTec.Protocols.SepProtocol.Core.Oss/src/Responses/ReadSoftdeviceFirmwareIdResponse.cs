/*
 * Reads a 16-bit id and shows it as "0x" plus four uppercase hex digits, so 175 gives "0x00AF".
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadSoftdeviceFirmwareIdResponse : DeviceResponse
    {
        public string FirmwareId { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            FirmwareId = string.Format("0x{0:X4}", reader.ReadInt(16));
        }
    }
}
