/*
 * Decodes an identification reply from peripheral payload bytes. It yields an ASCII model name, an
 * ASCII firmware string, a product type byte and a four-part OS version. Fields follow the
 * sub-command byte at fixed offsets, and reading all of them needs at least 32 bytes.
 */
using System.Text;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie;
using Version = System.Version;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Peripherie {
    public sealed class ReadIdentificationResponse : PeripherieResponseBase {
        private const int _modelIndex = 1;
        private const int _firmwareIndex = 16;
        private const int _legicProductTypeIndex = 22;
        private const int _legicOsVersionIndex = 28;

        /// <summary>
        /// Fifteen bytes from index 1 (indexes 1–15); only trailing NUL padding is removed.
        /// </summary>
        public string Model {
            get { return Encoding.ASCII.GetString(Data, _modelIndex, 15).TrimEnd('\0'); }
        }

        /// <summary>
        /// Six bytes at indexes 16–21; unlike Model, NULs are trimmed from both ends.
        /// </summary>
        public string Firmware {
            get {return Encoding.ASCII.GetString(Data, _firmwareIndex, 6).Trim('\0'); }
        }

        public int LegicProductType {
            get { return Data[_legicProductTypeIndex]; }
        }

        /// <summary>
        /// Bytes 28–31 become major, minor, build and revision in that order; bytes 0,1,2,3 would
        /// give version 0.1.2.3.
        /// </summary>
        public Version LegicOsVersion {
            get {
                return new Version(Data[_legicOsVersionIndex], Data[_legicOsVersionIndex + 1],
                    Data[_legicOsVersionIndex + 2], Data[_legicOsVersionIndex + 3]);
            }
        }

        public ReadIdentificationResponse() {
        }
    }
}
