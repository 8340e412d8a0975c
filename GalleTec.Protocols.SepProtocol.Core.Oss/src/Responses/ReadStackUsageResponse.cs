/*
 * Reads four 16-bit values in a fixed order: R stack size, R stack used, C stack size and C stack
 * used. No free space is computed here.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Responses;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadStackUsageResponse : DeviceResponse
    {
        public int RStackSize { get; private set; }
        public int RStackSizeUsed { get; private set; }
        public int CStackSize { get; private set; }
        public int CStackSizeUsed { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            RStackSize = reader.ReadInt(16);
            RStackSizeUsed = reader.ReadInt(16);
            CStackSize = reader.ReadInt(16);
            CStackSizeUsed = reader.ReadInt(16);
        }
    }
}
