/*
 * Reads a bootloader version as a major byte, a minor byte and a three-character ASCII type, in
 * that order.
 */
using System.Text;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadBootloaderInfoResponse : DeviceResponse
    {
        public byte Major { get; private set; }
        public byte Minor { get; private set; }
        public string BootloaderType { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Major = reader.ReadByte();
            Minor = reader.ReadByte();
            // Bytes above 0x7F decode as '?'.
            BootloaderType = Encoding.ASCII.GetString(reader.ReadBytes(3));
        }
    }
}
