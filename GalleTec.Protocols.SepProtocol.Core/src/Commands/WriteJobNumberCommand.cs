/*
 * Wraps one 16-bit job number as the 2-byte payload of the write job number command, and JobNumber
 * reads and writes Data in place.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    public sealed class WriteJobNumberCommand : DeviceCommand
    {
        private const int _jobNumberIndex = 0;

        public ushort JobNumber
        {
            // The job number is 16-bit little-endian. For example, 300 is stored as 2C 01.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt16(Data, _jobNumberIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _jobNumberIndex); }
        }

        /// <summary>
        /// Two bytes exactly hold the ushort written at offset 0.
        /// </summary>
        public WriteJobNumberCommand() : base(new byte[2])
        {
            Command = (byte)SepCommandCode.WriteJobNumber;
        }
    }
}
