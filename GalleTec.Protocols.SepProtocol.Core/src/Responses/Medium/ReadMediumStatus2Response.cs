/*
 * Carries three status flags, for validation active, battery change and disassembly, one byte each
 * at indexes 0 to 2. Every getter and setter goes through the little-endian converter on the
 * shared Data buffer. Writes change the existing bytes in place.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class ReadMediumStatus2Response : DeviceResponse {
        private const int _validationActiveIndex = 0;
        private const int _changeBatteryIndex = 1;
        private const int _disassemblyIndex = 2;

        public bool ValidationActive
        {
            get { return EndianBitConverter.Little.ToBoolean(Data, _validationActiveIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _validationActiveIndex); }
        }

        public bool ChangeBatteryStatus
        {
            get { return EndianBitConverter.Little.ToBoolean(Data, _changeBatteryIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _changeBatteryIndex); }
        }

        public bool DisassemblyStatus
        {
            get { return EndianBitConverter.Little.ToBoolean(Data, _disassemblyIndex); }
            set { EndianBitConverter.Little.CopyBytes(value, Data, _disassemblyIndex); }
        }

        /// <summary>
        /// The buffer length comes from the highest flag index plus one, so three bytes; a flag
        /// added after disassembly needs this size raised.
        /// </summary>
        public ReadMediumStatus2Response() : base(DeviceCommandResponseCode.ReadMediumStatus2,
            new byte[_disassemblyIndex + 1])
        {
        }
    }
}
