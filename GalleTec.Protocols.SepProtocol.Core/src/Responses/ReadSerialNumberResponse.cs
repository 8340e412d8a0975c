/*
 * Holds a serial number in a 16-byte field, converted both ways by SerialNumberSepFormat.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadSerialNumberResponse : DeviceResponse {
        private const int _serialNumberIndex = 0;

        public ReadSerialNumberResponse() : base(DeviceCommandResponseCode.ReadSerialNumber, new byte[_serialNumberIndex + 16]) {
        }

        /// <summary>
        /// Encodes the given string into the buffer at index 0; the getter decodes the same 16
        /// bytes.
        /// </summary>
        public ReadSerialNumberResponse(string serialNumber) : base(DeviceCommandResponseCode.ReadSerialNumber, new byte[_serialNumberIndex + 16]) {
            SerialNumberSepFormat.SetSerialNumber(serialNumber, Data, _serialNumberIndex);
        }

        public string SerialNumber {
            get { return SerialNumberSepFormat.GetSerialNumber(Data, _serialNumberIndex, 16); }
        }
    }
}
