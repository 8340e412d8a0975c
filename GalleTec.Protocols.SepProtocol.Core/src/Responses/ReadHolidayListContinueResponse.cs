/*
 * Holds the continued holiday list reply and adds nothing to the base response.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadHolidayListContinueResponse : DeviceResponse {
        public ReadHolidayListContinueResponse() {
        }
    }
}
