/*
 * Holds one byte naming the last transaction list page, readable and writable in place.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class ReadLastTALPageResponse : DeviceResponse {
        public ReadLastTALPageResponse() : base(DeviceCommandResponseCode.ReadLastTALPage, new byte[1]) {
        }

        public byte LastTALPage {
            get { return Data[0]; }
            set { Data[0] = value; }
        }
    }
}
