/*
 * Reads a parameter's current value, minimum, maximum and default, one byte each at indexes 0 to
 * 3.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadParameterResponse : DeviceResponse {
        private const int _valueIndex = 0;
        private const int _minimumIndex = 1;
        private const int _maximumIndex = 2;
        private const int _defaultIndex = 3;

        public byte Value {
            get { return Data[_valueIndex]; }
        }

        public byte Minimum {
            get { return Data[_minimumIndex]; }
        }

        public byte Maximum {
            get { return Data[_maximumIndex]; }
        }

        public byte Default {
            get { return Data[_defaultIndex]; }
        }

        /// <summary>
        /// Four bytes, sized from the default index, which is the last field.
        /// </summary>
        public ReadParameterResponse() : base(DeviceCommandResponseCode.ReadParameter, new byte[_defaultIndex + 1]) {
        }
    }
}
