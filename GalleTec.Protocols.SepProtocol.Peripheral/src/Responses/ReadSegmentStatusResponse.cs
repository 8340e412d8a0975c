/*
 * Response with a single 8-bit segment status; size 2 covers the command code and that byte. The
 * byte is cast to SegmentStatusType without a check, so values outside the enum load without
 * error.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadSegmentStatusResponse : PeripheralResponseBase
    {
        public ReadSegmentStatusResponse()
            : base(CommandCode.ReadSegmentStatus, 2)
        {
        }

        public SegmentStatusType SegmentStatus { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            SegmentStatus = (SegmentStatusType)reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)SegmentStatus, 8);
        }
    }
}
