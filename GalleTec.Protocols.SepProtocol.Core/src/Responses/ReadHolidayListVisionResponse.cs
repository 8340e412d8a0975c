/*
 * Reads the select byte at index 0 of a two-byte holiday list reply.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadHolidayListVisionResponse : DeviceResponse {
        private const int _selectIndex = 0;

        public ReadHolidayListVisionResponse() : base(DeviceCommandResponseCode.ReadHolidayList, new byte[2]) {
        }

        public byte SelectIndex {
            get { return Data[_selectIndex]; }
        }
    }
}
