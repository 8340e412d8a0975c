/*
 * Response carrying four 16-bit values, a size and a used amount for each of two stacks, in the
 * order RStackSize, RStackSizeUsed, CStackSize, CStackSizeUsed. Size 9 is the command code byte
 * plus eight payload bytes. Load and save share this order, so changing one requires changing the
 * other.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadStackUsageResponse : PeripheralResponseBase
    {
        public ReadStackUsageResponse()
            : base(CommandCode.ReadStackUsage, 9)
        {
        }

        public int RStackSize { get; set; }

        public int RStackSizeUsed { get; set; }

        public int CStackSize { get; set; }

        public int CStackSizeUsed { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            RStackSize = reader.ReadInt(16);
            RStackSizeUsed = reader.ReadInt(16);
            CStackSize = reader.ReadInt(16);
            CStackSizeUsed = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(RStackSize, 16);
            writer.Write(RStackSizeUsed, 16);
            writer.Write(CStackSize, 16);
            writer.Write(CStackSizeUsed, 16);
        }
    }
}
