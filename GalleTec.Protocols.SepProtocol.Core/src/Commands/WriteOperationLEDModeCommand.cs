/*
 * Carries one configuration flag as the single-byte payload of the write operation LED mode
 * command, read and written in place at offset 0.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteOperationLEDModeCommand : DeviceCommand
    {
        private const int _configurationIndex = 0;

        public bool Configuration
        {
            // The flag takes a full byte.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _configurationIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _configurationIndex); }
        }

        /// <summary>
        /// The array starts zero-filled, so byte 0 stays 0 until Configuration is assigned.
        /// </summary>
        public WriteOperationLEDModeCommand() : base(new byte[1])
        {
            Command = (byte)SepCommandCode.WriteOperationLedMode;
        }
    }
}
