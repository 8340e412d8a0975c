/*
 * Launch segment info reply of two 16-bit values, ResponseStart then NextResponse, read and
 * written in that order. Its 2 + 2 payload bytes plus the code byte give the length 5.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadLaunchSegmentInfoResponse : PeripheralResponseBase
    {
        public ReadLaunchSegmentInfoResponse() :
            base(CommandCode.ReadLaunchSegmentInfo, 5)
        {
        }

        public int ResponseStart { get; set; }
        public int NextResponse { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.ResponseStart = reader.ReadInt(16);
            this.NextResponse = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.ResponseStart, 16);
            writer.Write(this.NextResponse, 16);
        }
    }
}
