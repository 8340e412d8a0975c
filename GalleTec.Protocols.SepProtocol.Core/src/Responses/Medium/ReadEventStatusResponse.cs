/*
 * Exposes an event configuration byte and a 16-bit event counter from an already received payload.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class ReadEventStatusResponse : DeviceResponse {
        private const int _eventConfigurationIndex = 1;
        private const int _eventPointerIndex = 2;

        /// <summary>
        /// No buffer is allocated here, so Data must already hold at least four bytes before either
        /// property is read.
        /// </summary>
        public ReadEventStatusResponse() {
        }

        public byte EventConfiguration
        {
            get { return Data[_eventConfigurationIndex]; }
        }

        /// <summary>
        /// Reads the two bytes at indexes 2 and 3 through the little-endian converter.
        /// </summary>
        public ushort EventCounter
        {
            get { return EndianBitConverter.Little.ToUInt16(Data, _eventPointerIndex); }
        }
    }
}
