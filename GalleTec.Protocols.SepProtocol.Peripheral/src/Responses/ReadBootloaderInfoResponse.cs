/*
 * Bootloader info reply: a major byte, a minor byte and a 3-character ASCII type, loaded and saved
 * in the same order.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadBootloaderInfoResponse : PeripheralResponseBase
    {
        const int FirmwareTypeLength = 3;
        /// <summary>
        /// 1 + 1 + FirmwareTypeLength = 5 payload bytes; the code byte is not counted here.
        /// </summary>
        const int TotalLength = 5;

        public ReadBootloaderInfoResponse(): base(CommandCode.ReadBootloaderInfo, TotalLength)
        {
        }

        public byte Major { get; set; }
        public int Minor { get; set; }
        public string BootloaderType { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.Major = reader.ReadByte();
            this.Minor = reader.ReadByte();
            this.BootloaderType = reader.ReadAsciiString(FirmwareTypeLength);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.Major);
            writer.Write(this.Minor);
            writer.Write(this.BootloaderType, FirmwareTypeLength);
        }
    }
}
