/*
 * Formats the first two payload bytes as a four-digit hexadecimal firmware id.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadSoftdeviceFirmwareIdResponse : DeviceResponse {
        public ReadSoftdeviceFirmwareIdResponse() : base(DeviceCommandResponseCode.ReadSoftdeviceFirmwareId, new byte[2]) {
        }

        public string FirmwareId {
            // BitConverter uses the machine's byte order; on a little-endian host bytes 0x34, 0x12
            // give "0x1234".
            get { return string.Format("0x{0:X4}", BitConverter.ToInt16(Data, 0)); }
        }
    }
}
