/*
 * Sends two 16-bit pointers, response start and then next response, behind the
 * WriteLaunchSegmentInfo code; the size of 5 is the code byte plus two 2-byte fields.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the two 16-bit pointers ReadLaunchSegmentInfoResponse reads, in the same order.
    /// </summary>
    public class WriteLaunchSegmentInfoCommand : PeripheralCommandBase
    {
        public WriteLaunchSegmentInfoCommand() : base(CommandCode.WriteLaunchSegmentInfo, 5)
        { }

        public int ResponseStart { get; set; }

        public int NextResponse { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Reads ResponseStart first and NextResponse second, the order SavePayload writes
            // them.
            ResponseStart = reader.ReadInt(16);
            NextResponse = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Each pointer takes 16 bits, so only values from 0 to 65535 fit.
            writer.Write(ResponseStart, 16);
            writer.Write(NextResponse, 16);
        }
    }
}
