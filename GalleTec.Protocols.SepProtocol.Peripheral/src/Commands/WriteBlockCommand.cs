using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes Data to the medium at Address; the header mirrors ReadBlockCommand (16-bit address,
    /// then the length byte) and the data bytes follow it.
    /// </summary>
    public class WriteBlockCommand : PeripheralCommandBase
    {
        public WriteBlockCommand() : base(CommandCode.WriteBlock, 4)
        {
            Data = new byte[0];
        }

        public int Address { get; set; }

        /// <summary>
        /// The number of data bytes; set it with Data.
        /// </summary>
        public byte Length { get; set; }

        public byte[] Data { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Address = reader.ReadInt(16);
            Length = reader.ReadByte();
            Data = reader.ReadBytes(Length);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Address, 16);
            writer.Write(Length, 8);
            writer.Write(Data);
        }
    }
}
