/*
 * Reads one 8-bit field and casts it to BatteryState without checking that the value is a named
 * member.
 */
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadBatteryStateResponse : DeviceResponse
    {
        public ReadBatteryStateResponse()
        {
        }

        public BatteryState State {get; private set;}

        internal override void LoadPayload(CommandReader reader)
        {
            State = (BatteryState)reader.ReadInt(8);
        }
    }
}
