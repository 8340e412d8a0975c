/*
 * Builds the peripheral search-component telegram on a 13-byte data array whose first byte the
 * base class fills with the sub-command code. Each property reads or writes its own fixed slice of
 * that shared array, either through the little-endian converter or by direct byte access. The
 * index constants alone define the layout, and because no two slices overlap, the properties can
 * be set in any order.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie
{
    /// <summary>
    /// SearchComponent
    /// CALL sends this command and expects the device to act accordingly to its search flag settings.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0xF3
    /// Command data: 0x22, canSearchOnSerialInterface, canSearchOnRadioInterface, canSearchOnInfraredInterface, mediumCodeOfWakeupMedium, -, -, facilityCode (LSB) ...
    /// Response code: 0xF3
    /// Response data: -
    /// </para>
    /// </remarks>
    public sealed class SearchComponentCommand : PeripherieCommandBase
    {
        /// <summary>
        /// Index 0 holds the sub-command byte, so the three interface flags take one byte each at
        /// 1, 2 and 3.
        /// </summary>
        private const int _canSearchOnSerialInterfaceIndex = 1;
        private const int _canSearchOnRadioInterfaceIndex = 2;
        private const int _canSearchOnInfraredInterfaceIndex = 3;
        /// <summary>
        /// The wakeup medium code spans three bytes, 4 to 6, which is why the facility code starts
        /// at 7.
        /// </summary>
        private const int _mediumCodeOfWakeupMediumIndex = 4;
        /// <summary>
        /// The facility code takes bytes 7 and 8, so the single-byte fields follow at 9 to 12.
        /// </summary>
        private const int _facilityCodeIndex = 7;
        private const int _systemCodeIndex = 9;
        private const int _loginLevel = 10;
        private const int _canSearchNeutralComponents = 11;
        private const int _isEmergencyPowerSupplySwitchedOn = 12;

        public bool CanSearchOnSerialInterface
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _canSearchOnSerialInterfaceIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _canSearchOnSerialInterfaceIndex); }
        }

        public bool CanSearchOnRadioInterface
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _canSearchOnRadioInterfaceIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _canSearchOnRadioInterfaceIndex); }
        }

        public bool CanSearchOnInfraredInterface
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _canSearchOnInfraredInterfaceIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _canSearchOnInfraredInterfaceIndex); }
        }

        public uint MediumCodeOfWakeupMedium
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt32(Data, _mediumCodeOfWakeupMediumIndex, 3); }
            // Only three of the four bytes from GetBytes are copied, so the value's fourth byte is
            // never stored, and the getter reads back just bytes 4 to 6.
            set { System.Array.Copy(global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.GetBytes(value), 0, Data, _mediumCodeOfWakeupMediumIndex, 3); }
        }

        public ushort FacilityCode
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt16(Data, _facilityCodeIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _facilityCodeIndex); }
        }

        public byte SystemCode
        {
            get { return Data[_systemCodeIndex]; }
            set { Data[_systemCodeIndex] = value; }
        }

        public Data.LoginLevel LoginLevel
        {
            // The byte is cast straight to the enum without a check, so a byte outside the defined
            // members still gives a LoginLevel value.
            get { return (Data.LoginLevel) Data[_loginLevel]; }
            set { Data[_loginLevel] = (byte) value; }
        }

        public bool SearchNeutralComponents
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _canSearchNeutralComponents); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _canSearchNeutralComponents); }
        }

        public bool IsEmergencyPowerSupplySwitchedOn
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _isEmergencyPowerSupplySwitchedOn); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _isEmergencyPowerSupplySwitchedOn); }
        }

        /// <summary>
        /// Thirteen bytes cover the sub-command and every field, and all start at zero. The flags
        /// therefore read false and the codes read 0 until they are set.
        /// </summary>
        public SearchComponentCommand() : base(PeripherieSubCommandResponseCode.SearchComponent, new byte[13]) {}
    }
}
