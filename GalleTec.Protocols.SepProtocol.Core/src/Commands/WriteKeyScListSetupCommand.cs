/*
 * Carries one setup flag as the single-byte payload of WriteKeyScListSetupCommand, read and
 * written in place at offset 0.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteKeyScListSetupCommand : DeviceCommand
    {
        private const int _setupIndex = 0;

        public bool Setup
        {
            // The flag takes a full byte.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _setupIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _setupIndex); }
        }

        /// <summary>
        /// The array starts zero-filled, so byte 0 stays 0 until Setup is assigned.
        /// </summary>
        public WriteKeyScListSetupCommand() : base(new byte[1])
        {
            Command = (byte)SepCommandCode.WriteKeyScListSetup;
        }
    }
}
