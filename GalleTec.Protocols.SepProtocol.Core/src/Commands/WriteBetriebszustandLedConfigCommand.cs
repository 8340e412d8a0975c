/*
 * Wraps a one-byte device command payload as a boolean flag, read and written with little-endian
 * helpers at offset zero of Data.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteBetriebszustandLedConfigCommand : DeviceCommand
    {
        private const int _configurationIndex = 0;

        public bool Configuration
        {
            get => EndianBitConverter.Little.ToBoolean(Data, _configurationIndex);            
            set => EndianBitConverter.Little.CopyBytes(value, Data, _configurationIndex);
        }

        /// <summary>
        /// Passes a one-byte buffer to the base, sized for the single boolean that Configuration
        /// reads and writes at index zero.
        /// </summary>
        public WriteBetriebszustandLedConfigCommand() : base(new byte[1])
        {
            Command = 10;
        }

    }
}
