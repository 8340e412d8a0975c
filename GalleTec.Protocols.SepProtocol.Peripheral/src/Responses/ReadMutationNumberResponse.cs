/*
 * Response carrying one mutation number as a 16-bit field; size 3 is the command code byte plus
 * two payload bytes. Load and save use the same width, so a value that fits in 16 bits
 * round-trips.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadMutationNumberResponse : PeripheralResponseBase
    {
        public ReadMutationNumberResponse()
            : base(CommandCode.ReadMutationNumber, 3)
        {
        }

        public int MutationNumber { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            MutationNumber = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(MutationNumber, 16);
        }
    }
}
