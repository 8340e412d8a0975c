/*
 * Builds the payload for the event segment configuration command as a fixed 5-byte array. Three
 * boolean properties and two count bytes each read and write their own offset directly in Data.
 * Properties can therefore be set in any order, and each setter changes only its own byte.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteEventSegmentConfigurationCommand : DeviceCommand
    {
        /// <summary>
        /// The three flags each take a full byte, followed by two count bytes, for a 5-byte payload
        /// in this fixed order.
        /// </summary>
        private const int _enableTAsIndex = 0;
        private const int _enableBatteryIndex = 1;
        private const int _openOnWriteErrorIndex = 2;
        private const int _taCountIndex = 3;
        private const int _batteryWarningsIndex = 4;

        /// <summary>
        /// Reads and writes only byte 0 through the little-endian converter, so byte order plays no
        /// part for this single-byte field.
        /// </summary>
        public bool EnableTAs
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _enableTAsIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _enableTAsIndex); }
        }

        public bool EnableBatteryWarnings
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _enableBatteryIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _enableBatteryIndex); }
        }

        public bool OpenOnWriteError
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _openOnWriteErrorIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _openOnWriteErrorIndex); }
        }

        public byte TaCount
        {
            get { return Data[_taCountIndex]; }
            // TaCount is a raw byte, so the range is 0 to 255.
            set { Data[_taCountIndex] = value; }
        }

        /// <summary>
        /// BatteryWarningsCount is the last payload byte, at offset 4, and is stored raw with no
        /// range check.
        /// </summary>
        public byte BatteryWarningsCount
        {
            get { return Data[_batteryWarningsIndex]; }
            set { Data[_batteryWarningsIndex] = value; }
        }

        /// <summary>
        /// The array must stay 5 bytes long because the indices go up to 4. C# zero-fills it, so
        /// every field reads as 0 until it is set.
        /// </summary>
        public WriteEventSegmentConfigurationCommand() : base(new byte[5])
        {
            Command = (byte)SepCommandCode.WriteEventSegmentConfiguration;
        }
    }
}
