namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Write a special TA with a TA result and a medium code to the device.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x37
    /// Command data: TA result, medium code
    /// Response code: 0x37
    /// Response data: TA result, medium code
    /// </para>
    /// </remarks>
    public sealed class WriteSpecialTACommand : DeviceCommand
    {
        private const int _resultTAIndex = 0;
        private const int _mcIndex = 1;

        public byte TAResult
        {
            get { return Data[_resultTAIndex]; }
            set { Data[_resultTAIndex] = value; }
        }

        public uint MediumCode
        {
            // The 3-byte little-endian medium code follows the result byte at offset 1.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt32(Data, _mcIndex, 3); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, 3, Data, _mcIndex); }
        }

        public WriteSpecialTACommand() : base(new byte[4])
        {
            Command = (byte)SepCommandCode.WriteSpecialTa;
        }
    }
}
