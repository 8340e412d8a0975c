/*
 * Casts the single payload byte to a privacy mode.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadPrivacyModeResponse : DeviceResponse {
        public ReadPrivacyModeResponse() : base(DeviceCommandResponseCode.ReadPrivacyMode, new byte[1]) {
        }

        public PrivacyMode Mode {
            get { return (PrivacyMode)Data[0]; }
        }
    }
}
