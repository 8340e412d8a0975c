using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the serial number in the 16-byte layout ReadSerialNumberResponse reads; the size of
    /// 17 is the code byte plus those 16 bytes.
    /// </summary>
    public class WriteSerialNumberCommand : PeripheralCommandBase
    {
        private const int SerialNumberLength = 16;

        public WriteSerialNumberCommand() : base(CommandCode.WriteSerialNumber, 17)
        { }

        public string SerialNumber { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            SerialNumber = SerialNumberSepFormat.GetSerialNumber(reader.ReadBytes(SerialNumberLength), 0, SerialNumberLength);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            var serialNumberBytes = new byte[SerialNumberLength];
            SerialNumberSepFormat.SetSerialNumber(SerialNumber, serialNumberBytes, 0);
            writer.Write(serialNumberBytes);
        }
    }
}
