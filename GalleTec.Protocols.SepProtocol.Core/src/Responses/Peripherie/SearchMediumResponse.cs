/*
 * Builds or parses the reply to a medium search. It holds a medium type, facility code, system
 * code, a three-byte medium code and a medium type code, in nine bytes after the sub-command byte.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Peripherie {
    public sealed class SearchMediumResponse : PeripherieResponseBase {
        private const int _mediumTypeIndex = 1;
        private const int _facilityCodeIndex = 2;
        private const int _systemCodeIndex = 4;
        private const int _mediumCodeIndex = 5;
        private const int _mediumTypeCodeIndex = 8;

        public SearchMediumResponse() {
        }

        /// <summary>
        /// The base first writes the sub-command into byte 0 of a nine-byte buffer, then each
        /// property setter fills its own offset.
        /// </summary>
        public SearchMediumResponse(MediumType mediumType, ushort facilityCode, byte systemCode, uint mediumCode,
            MediumTypeCode mediumTypeCode) : base(PeripherieSubCommandResponseCode.SearchMedium,
            new byte[_mediumTypeCodeIndex + 1]) {
            MediumType = mediumType;
            FacilityCode = facilityCode;
            SystemCode = systemCode;
            MediumCode = mediumCode;
            MediumTypeCode = mediumTypeCode;
        }

        public MediumType MediumType {
            get { return (MediumType) Data[_mediumTypeIndex]; }
            set { Data[_mediumTypeIndex] = (byte) value; }
        }

        public ushort FacilityCode {
            get {
                // Any exception from the conversion, such as a payload too short for indexes 2–3,
                // is swallowed and reported as facility code 0.
                try {
                    return EndianBitConverter.Little.ToUInt16(Data, _facilityCodeIndex);
                } catch {
                    return 0;
                }
            }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _facilityCodeIndex); }
        }

        public byte SystemCode {
            get { return Data[_systemCodeIndex]; }
            set { Data[_systemCodeIndex] = value; }
        }

        /// <summary>
        /// Uses three bytes at indexes 5–7 in both directions, so only the low 24 bits take part.
        /// </summary>
        public uint MediumCode {
            get { return EndianBitConverter.Little.ToUInt32(Data, _mediumCodeIndex, 3); }
            set { EndianBitConverter.Little.CopyBytes(value, 3, Data, _mediumCodeIndex); }
        }

        public MediumTypeCode MediumTypeCode {
            get { return (MediumTypeCode) Data[_mediumTypeCodeIndex]; }
            set { Data[_mediumTypeCodeIndex] = (byte) value; }
        }
    }
}
