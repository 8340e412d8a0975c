/*
 * Reads two 8-bit unlock durations in seconds, default first and then extended, so each lies in
 * the range 0 to 255.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadUnlockTimeResponse : DeviceResponse
    {
        public int DefaultSeconds { get; private set; }
        public int ExtendedSeconds { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            DefaultSeconds = reader.ReadInt(8);
            ExtendedSeconds = reader.ReadInt(8);
        }
    }
}
