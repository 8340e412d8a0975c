/*
 * Sends the segment status enum as one byte behind the WriteSegmentStatus code; the size of 2 is
 * the code byte plus that byte.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the segment status ReadSegmentStatusResponse reads, as one byte.
    /// </summary>
    public class WriteSegmentStatusCommand : PeripheralCommandBase
    {
        public WriteSegmentStatusCommand() : base(CommandCode.WriteSegmentStatus, 2)
        { }

        public SegmentStatusType SegmentStatus { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // The byte is cast straight to SegmentStatusType, so a value the enum doesn't name
            // still loads.
            SegmentStatus = (SegmentStatusType)reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // The enum goes out as its numeric value in 8 bits, so only members from 0 to 255 fit.
            writer.Write((int)SegmentStatus, 8);
        }
    }
}
