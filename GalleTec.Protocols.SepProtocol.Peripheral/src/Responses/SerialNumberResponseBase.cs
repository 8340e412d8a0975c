/*
 * Base for responses carrying a 16-byte serial number; size 17 adds the command code byte. Loading
 * decodes the first 16 of the bytes that ReadBytes returns. Saving encodes SerialNumber into a new
 * zero-filled 16-byte buffer and writes it. SerialNumberSepFormat does the conversion in both
 * directions.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public abstract class SerialNumberResponseBase : PeripheralResponseBase
    {
        private const int SerialNumberLength = 16;

        protected SerialNumberResponseBase(CommandCode responseCode)
            : base(responseCode, 17)
        {
        }

        public string SerialNumber { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            SerialNumber = SerialNumberSepFormat.GetSerialNumber(reader.ReadBytes(), 0, SerialNumberLength);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            var serialNumberBytes = new byte[SerialNumberLength];
            SerialNumberSepFormat.SetSerialNumber(SerialNumber, serialNumberBytes, 0);

            writer.Write(serialNumberBytes);
        }
    }
}
