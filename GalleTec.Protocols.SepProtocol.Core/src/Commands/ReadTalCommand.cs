namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Read the top TAL entry of the device.
    /// CALL sends this command to the device and expects the top TAL entry back from the device.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x30
    /// Command data: -
    /// Response code: 0x30
    /// Response data: result, mode, TAL
    /// </para>
    /// <para>
    /// If there is no TAL entry, the TAL returned is 0x00.
    /// If ReadTALSetup (0x32) was called directly before ReadTAL (0x30), the entry returned is the last entry.
    /// If there is no last entry, the TAL returned is 0x00.
    /// </para>
    /// </remarks>
    public sealed class ReadTalCommand : DeviceCommand
    {
        private const int _modeIndex = 0;
        private const int _talIndex = 1;

        public byte Mode
        {
            // Byte 0 holds the mode, and TAL follows as a little-endian ushort in bytes 1 and 2.
            get { return Data[_modeIndex]; }
            set { Data[_modeIndex] = value; }
        }

        public ushort TAL
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt16(Data, _talIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _talIndex); }
        }

        public ReadTalCommand() : base(new byte[3])
        {
            Command = (byte)SepCommandCode.ReadTal;
        }
    }
}
