/*
 * Decodes a one-byte battery reply by casting byte 0 to BatteryState; a value outside the enum
 * comes through as its raw number.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadBatteryStateResponse : DeviceResponse
    {
        private const int _stateIndex = 0;

        public BatteryState State => (BatteryState)this.Data[_stateIndex];

        public ReadBatteryStateResponse()
          : base(DeviceCommandResponseCode.ReadBatteryState, new byte[1])
        {
        }
    }
}
