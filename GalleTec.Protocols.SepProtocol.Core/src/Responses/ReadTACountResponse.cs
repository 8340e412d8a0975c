/*
 * Stores a transaction count as an unsigned 16-bit value in a two-byte payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadTACountResponse : DeviceResponse {
        private const int _numberIndex = 0;

        /// <summary>
        /// The ushort is widened to int, so the result is always between 0 and 65535.
        /// </summary>
        public int Number {
            get { return EndianBitConverter.Little.ToUInt16(Data, _numberIndex); }
        }

        public ReadTACountResponse() : base(DeviceCommandResponseCode.ReadTACount, new byte[_numberIndex + 2]) {
        }

        /// <summary>
        /// The cast keeps only the low 16 bits in the default unchecked context, so 70000 is stored
        /// as 4464.
        /// </summary>
        public ReadTACountResponse(int number) : base(DeviceCommandResponseCode.ReadTACount, new byte[_numberIndex + 2]) {
            EndianBitConverter.Little.CopyBytes((ushort) number, Data, _numberIndex);
        }
    }
}
