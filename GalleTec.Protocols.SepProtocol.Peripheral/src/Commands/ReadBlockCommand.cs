/*
 * Read request encoded as a 16-bit Address followed by an 8-bit Length. LoadPayload reads the
 * fields in the same order SavePayload writes them, so reordering one side breaks the other.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadBlockCommand : PeripheralCommandBase
    {
        public ReadBlockCommand() : base(CommandCode.ReadBlock, 4)
        { }

        public byte Length { get; set; }

        public int Address { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Address = reader.ReadInt(16);
            Length = reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(Address, 16);
            writer.Write(Length, 8);
        }
    }
}
