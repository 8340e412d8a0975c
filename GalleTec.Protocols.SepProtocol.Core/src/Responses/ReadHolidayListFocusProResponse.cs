/*
 * Reads a one-flag holiday list reply whose first byte tells whether the check value is valid, in
 * a two-byte buffer.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadHolidayListFocusProResponse : DeviceResponse {
        private const int _isCksValidIndex = 0;

        public ReadHolidayListFocusProResponse() : base(DeviceCommandResponseCode.ReadHolidayList, new byte[2]) {
        }

        public bool IsCheckValid {
            get { return EndianBitConverter.Little.ToBoolean(Data, _isCksValidIndex); }
        }
    }
}
