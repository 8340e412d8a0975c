/*
 * Sends three 16-bit pointers behind the WriteMutationSegmentInfo code; the size of 7 is the code
 * byte plus three 2-byte fields.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the three 16-bit pointers ReadMutationSegmentInfoResponse reads, in the same order.
    /// </summary>
    public class WriteMutationSegmentInfoCommand : PeripheralCommandBase
    {
        public WriteMutationSegmentInfoCommand() : base(CommandCode.WriteMutationSegmentInfo, 7)
        { }

        public int ResponseStart { get; set; }

        public int NextCommand { get; set; }

        public int NextResponse { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Reads ResponseStart, NextCommand and NextResponse in the order SavePayload writes
            // them; swapping two lines on one side swaps the pointers on the other.
            ResponseStart = reader.ReadInt(16);
            NextCommand = reader.ReadInt(16);
            NextResponse = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Each pointer takes 16 bits, so only values from 0 to 65535 fit.
            writer.Write(ResponseStart, 16);
            writer.Write(NextCommand, 16);
            writer.Write(NextResponse, 16);
        }
    }
}
