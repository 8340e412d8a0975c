/*
 * Stores a 16-bit job number in a two-byte payload through the little-endian converter.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadJobNumberResponse : DeviceResponse {
        private const int _jobNumberIndex = 0;

        public ReadJobNumberResponse() : base(DeviceCommandResponseCode.ReadJobNumber, new byte[_jobNumberIndex + 2]) {
        }

        /// <summary>
        /// The number is written at index 0, so a reply made here returns it unchanged from
        /// JobNumber.
        /// </summary>
        public ReadJobNumberResponse(ushort jobNumber) : base(DeviceCommandResponseCode.ReadJobNumber, new byte[_jobNumberIndex + 2]) {
            EndianBitConverter.Little.CopyBytes(jobNumber, Data, _jobNumberIndex);
        }

        public ushort JobNumber {
            get { return EndianBitConverter.Little.ToUInt16(Data, _jobNumberIndex); }
        }
    }
}
