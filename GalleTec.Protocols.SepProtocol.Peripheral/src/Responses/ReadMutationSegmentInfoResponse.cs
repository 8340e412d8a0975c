/*
 * Response carrying three 16-bit values in a fixed order: ResponseStart, NextCommand,
 * NextResponse. Size 7 is one command code byte plus six payload bytes. LoadPayload and
 * SavePayload must keep the same order and widths, or the values land in the wrong properties.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadMutationSegmentInfoResponse : PeripheralResponseBase
    {
        public ReadMutationSegmentInfoResponse()
            : base(CommandCode.ReadMutationSegmentInfo, 7)
        {
        }

        public int ResponseStart { get; set; }

        public int NextCommand { get; set; }

        public int NextResponse { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            ResponseStart = reader.ReadInt(16);
            NextCommand = reader.ReadInt(16);
            NextResponse = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(ResponseStart, 16);
            writer.Write(NextCommand, 16);
            writer.Write(NextResponse, 16);
        }
    }
}
