/*
 * Holds transaction list settings in five bytes: an enabled flag at index 0 and an overwriting
 * flag at index 1. A 16-bit list size takes indexes 2–3 and a status byte is at index 4. The
 * constructor with arguments writes these fields, which are read-only afterwards; the getters read
 * them back through the little-endian converter.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadTalSetupResponse : DeviceResponse {
        private const int _isTalIndex = 0;
        private const int _isOverwritingIndex = 1;
        private const int _listSizeIndex = 2;
        private const int _statusIndex = 4;

        public ReadTalSetupResponse() : base(DeviceCommandResponseCode.ReadTalSetup, new byte[_statusIndex + 1]) {
        }

        /// <summary>
        /// Each argument goes to its own offset, so any order of the four writes gives the same
        /// buffer.
        /// </summary>
        public ReadTalSetupResponse(bool isTalEnabled, bool isOverwritingEnabled, ushort taListSize,
            TransactionStatus status) : base(
            DeviceCommandResponseCode.ReadTalSetup, new byte[_statusIndex + 1]) {
            EndianBitConverter.Little.CopyBytes(isTalEnabled, Data, _isTalIndex);
            EndianBitConverter.Little.CopyBytes(isOverwritingEnabled, Data, _isOverwritingIndex);
            EndianBitConverter.Little.CopyBytes(taListSize, Data, _listSizeIndex);
            Data[_statusIndex] = (byte) status;
        }

        public bool IsTalEnabled {
            get { return EndianBitConverter.Little.ToBoolean(Data, _isTalIndex); }
        }

        public bool IsOverwritingEnabled {
            get { return EndianBitConverter.Little.ToBoolean(Data, _isOverwritingIndex); }
        }

        /// <summary>
        /// Spans indexes 2 and 3, which is why the status sits at 4 and the buffer holds five
        /// bytes.
        /// </summary>
        public ushort TransactionListSize {
            get { return EndianBitConverter.Little.ToUInt16(Data, _listSizeIndex); }
        }

        public TransactionStatus TransactionStatus {
            get { return (TransactionStatus) Data[_statusIndex]; }
        }
    }
}
