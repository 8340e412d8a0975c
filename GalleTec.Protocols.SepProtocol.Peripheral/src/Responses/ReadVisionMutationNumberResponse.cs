/*
 * Response with a single 16-bit mutation number under its own command code; size 3 is the code
 * byte plus two payload bytes. Load and save use the same width.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadVisionMutationNumberResponse : PeripheralResponseBase
    {
        public ReadVisionMutationNumberResponse()
            : base(CommandCode.ReadVisionMutationNumber, 3)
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
