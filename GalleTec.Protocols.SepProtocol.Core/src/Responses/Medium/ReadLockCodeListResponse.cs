/*
 * Turns a bitmap payload into a list of lock code numbers, one number for each set bit.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class ReadLockCodeListResponse : DeviceResponse {
        /// <summary>
        /// Eight bits per payload byte; this sets how far the running code number advances for each
        /// byte.
        /// </summary>
        private const int _byteSize = 8;

        public IntList LockCodeList {
            get {
                // A missing payload yields an empty list instead of an exception.
                if (Data == null) {
                    return new IntList();
                }

                var line = 0;
                var lockCodeList = new IntList();

                // Byte i covers numbers i*8 to i*8+7; for example, a byte at index 1 with bits 0
                // and 2 set adds 8 and 10.
                foreach (var currentByte in Data) {
                    if (currentByte != 0) {
                        for (var x = 0; x < _byteSize; x++) {
                            if (BitCopy.GetBitToBoolean(currentByte, x)) {
                                lockCodeList.Add(line + x);
                            }
                        }
                    }
                    // The offset advances even for zero bytes, which are skipped only to save the
                    // bit loop, so later numbers stay aligned to their byte position.
                    line += _byteSize;
                }
                return lockCodeList;
            }
        }

        public ReadLockCodeListResponse() {
        }
    }
}
