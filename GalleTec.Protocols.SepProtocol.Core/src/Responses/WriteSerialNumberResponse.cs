/*
 * Echoes a serial number in a 16-byte field, using the same SerialNumberSepFormat conversion as
 * the read reply.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class WriteSerialNumberResponse : DeviceResponse {
        private const int _serialNumberIndex = 0;
        public WriteSerialNumberResponse() : base(DeviceCommandResponseCode.WriteSerialNumber, new byte[_serialNumberIndex + 16]) {
        }

        /// <summary>
        /// Encodes the string at index 0; SerialNumber decodes the same 16 bytes back.
        /// </summary>
        public WriteSerialNumberResponse(string serialNumber) : base(DeviceCommandResponseCode.WriteSerialNumber, new byte[_serialNumberIndex + 16]) {
            SerialNumberSepFormat.SetSerialNumber(serialNumber, Data, _serialNumberIndex);
        }
        public string SerialNumber {
            get { return SerialNumberSepFormat.GetSerialNumber(Data, _serialNumberIndex, 16); }
        }
    }
}
