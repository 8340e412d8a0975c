/*
 * Reads one LED configuration flag from byte 0; no buffer is allocated, so Data must hold at least
 * one byte.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadLEDModeConfigResponse : DeviceResponse {
        private const int _configurationIndex = 0;

        public bool IsLEDAlwaysOff {
            get { return EndianBitConverter.Little.ToBoolean(Data, _configurationIndex); }
        }

        public ReadLEDModeConfigResponse() {
        }
    }
}
