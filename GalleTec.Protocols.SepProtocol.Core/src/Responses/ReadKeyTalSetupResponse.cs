/*
 * Reads one setup flag from the only byte of the payload through the little-endian converter.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadKeyTalSetupResponse : DeviceResponse {
        private const int _setup = 0;

        public bool Setup {
            get { return EndianBitConverter.Little.ToBoolean(Data, _setup); }
        }

        public ReadKeyTalSetupResponse() : base(DeviceCommandResponseCode.ReadKeyTalSetup, new byte[_setup + 1]) {
        }
    }
}
