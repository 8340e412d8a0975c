/*
 * Reads one 8-bit field through ReadBool as the daylight saving status flag.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadDaylightSavingStatusResponse : DeviceResponse
    {
        public bool Status { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Status = reader.ReadBool(8);
        }
    }
}
