namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Activate the TAL function inside the device.
    /// CALL sends this command to the device and expects it to enable or disable the TAL function.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x33
    /// Command data: status, overwrite, TAL size
    /// Response code: 0x33
    /// Response data: status, overwrite, TAL size
    /// </para>
    /// <para>
    /// If TAL is switched off, no other parts of the TAL are strike out.
    /// The setting overwrite determines what happens in the device if the TAL is full.
    /// If overwrite is enabled, new medium codes are written to the start of the TAL if it is full.
    /// If overwrite is disabled, no more medium codes are entered in the list if it is full.
    /// TAL size is 40-16000.
    /// </para>
    /// </remarks>

    public sealed class WriteTalSetupCommand : DeviceCommand
    {
        private const int _enabledIndex = 0;
        private const int _overwriteIndex = 1;
        /// <summary>
        /// The size is 16-bit little-endian in bytes 2 and 3. The remarks give the range 40 to
        /// 16000, but the setter does not check it. For example, 16000 is stored as 80 3E.
        /// </summary>
        private const int _sizeIndex = 2;

        /// <summary>
        /// Enabled and Overwrite each take a full byte.
        /// </summary>
        public bool Enabled
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _enabledIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _enabledIndex); }
        }

        public bool Overwrite
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToBoolean(Data, _overwriteIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _overwriteIndex); }
        }

        public ushort TalSize
        {
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt16(Data, _sizeIndex); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, Data, _sizeIndex); }
        }

        public WriteTalSetupCommand() : base(new byte[4])
        {
            Command = (byte)SepCommandCode.WriteTalSetup;
        }
    }
}
