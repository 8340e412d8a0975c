/*
 * Reads the daylight-saving status flag from the single payload byte.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadSummerWinterTimeStatusResponse : DeviceResponse {
        private const int _statusIndex = 0;

        public bool Status {
            get { return EndianBitConverter.Little.ToBoolean(Data, _statusIndex); }
        }

        public ReadSummerWinterTimeStatusResponse() : base(DeviceCommandResponseCode.ReadSummerWinterTimeStatus, new byte[_statusIndex + 1]) {
        }
    }
}
