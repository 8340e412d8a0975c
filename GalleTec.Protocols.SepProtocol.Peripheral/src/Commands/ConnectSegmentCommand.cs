/*
 * Request that names one SegmentType, carried as a single byte: SavePayload writes it as an 8-bit
 * field, and LoadPayload casts the byte it reads back to the enum, so both directions use the same
 * width.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ConnectSegmentCommand : PeripheralCommandBase
    {
        public ConnectSegmentCommand() : base(CommandCode.ConnectSegment, 2)
        { }

        public SegmentType SegmentType { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            SegmentType = (SegmentType)reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)SegmentType, 8);
        }
    }
}
