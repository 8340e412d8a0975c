/*
 * Builds command 0x05, whose payload is one fixed 16-byte serial number field. SavePayload fills a
 * new zero-filled 16-byte buffer through SerialNumberSepFormat and writes it, and LoadPayload
 * reads exactly 16 bytes back into SerialNumber.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    /// <summary>
    /// Command 0x05 with a 16-byte serial number field filled by SerialNumberSepFormat.
    /// </summary>
    public class WriteSerialNumberCommand : DeviceCommand
    {
        private const int SerialNumberLength = 16;

        public WriteSerialNumberCommand()
            : base()
        {
            Command = 0x05;
        }

        public string SerialNumber { get; set; }

        protected override void SavePayload(CommandWriter writer)
        {
            var serialNumberRaw = new byte[SerialNumberLength];
            // The field size comes from the buffer, not from the string's length; bytes the
            // formatter leaves untouched stay zero.
            SerialNumberSepFormat.SetSerialNumber(SerialNumber, serialNumberRaw, 0);
            writer.Write(serialNumberRaw);
        }

        internal override void LoadPayload(CommandReader reader)
        {
            // Reads the same 16-byte layout that SavePayload writes.
            SerialNumber = SerialNumberSepFormat.GetSerialNumber(reader.ReadBytes(SerialNumberLength), 0, SerialNumberLength);
        }
    }
}
