/*
 * Reads and writes a single boolean communication flag held in the first payload byte.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class ReadCommunicationStatusResponse : DeviceResponse {
        private const int _hasCommunicationBitIndex = 0;

        /// <summary>
        /// The payload is sized from the flag index, so it holds exactly one byte.
        /// </summary>
        public ReadCommunicationStatusResponse() : base(DeviceCommandResponseCode.ReadCommunicationStatus,
            new byte[_hasCommunicationBitIndex + 1]) {
        }

        public bool HasCommunicationBit {
            get { return EndianBitConverter.Little.ToBoolean(Data, _hasCommunicationBitIndex); }
            // The setter writes through the converter into Data at the same index, so it changes
            // the existing buffer rather than replacing it.
            set { EndianBitConverter.Little.CopyBytes(value, Data, _hasCommunicationBitIndex); }
        }
    }
}
