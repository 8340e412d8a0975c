/*
 * Reports two stack sizes and their used amounts as four 16-bit values at offsets 0, 2, 4 and 6 of
 * a nine-byte payload.
 */
using System;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadStackUsageResponse : DeviceResponse {
        public ReadStackUsageResponse() : base(DeviceCommandResponseCode.ReadStackUsage, new byte[9]) {
        }

        /// <summary>
        /// Read as signed Int16 in the machine's byte order, so a stored value above 32767 comes
        /// out negative.
        /// </summary>
        public int RStackSize {
            get { return BitConverter.ToInt16(Data, 0); }
        }

        public int RStackSizeUsed {
            get { return BitConverter.ToInt16(Data, 2); }
        }

        public int CStackSize {
            get { return BitConverter.ToInt16(Data, 4); }
        }

        public int CStackSizeUsed {
            get { return BitConverter.ToInt16(Data, 6); }
        }
    }
}
