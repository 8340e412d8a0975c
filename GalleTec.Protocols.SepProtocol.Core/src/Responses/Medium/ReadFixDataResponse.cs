/*
 * Decodes a fixed medium data record of seven payload bytes into facility code, a three-byte
 * validation range, a medium type code and a system code.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class ReadFixDataResponse : DeviceResponse {
        private const int _facilityCodeIndex = 0;
        private const int _validationRangeIndex = 2;
        private const int _mediumTypeIndex = 5;
        private const int _sysCodeIndex = 6;

        /// <summary>
        /// Sized from the last index, giving seven bytes: 0–1 facility code, 2–4 validation range,
        /// 5 medium type, 6 system code.
        /// </summary>
        public ReadFixDataResponse() : base(DeviceCommandResponseCode.ReadFixData, new byte[_sysCodeIndex + 1]) {
        }

        public ushort FacilityCode {
            get { return EndianBitConverter.Little.ToUInt16(Data, _facilityCodeIndex); }
        }

        /// <summary>
        /// Only three bytes, at indexes 2 to 4, are combined, so the result never exceeds 0xFFFFFF.
        /// </summary>
        public uint ValidationRange {
            get { return EndianBitConverter.Little.ToUInt32(Data, _validationRangeIndex, 3); }
        }

        public MediumTypeCode MediumTypeCode {
            get { return (MediumTypeCode)Data[_mediumTypeIndex]; }
        }

        public byte SysCode {
            get { return Data[_sysCodeIndex]; }
        }
    }
}
