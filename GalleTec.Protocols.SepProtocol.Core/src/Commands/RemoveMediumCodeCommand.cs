namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	/// <summary>
	/// Remove a medium code from the corridor of a medium.
	/// CALL sends a medium code that will be removed from the corridor of the medium.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0x21
	/// Command data: medium code
	/// Response code: 0x21
	/// Response data: result
	/// </para>
	/// <para>
	/// The corridor must not contain the available specific medium code. 
	/// It is not possible anymore to give a facility code to the medium.
	/// </para>
	/// </remarks>
	public class RemoveMediumCodeCommand : DeviceCommand
    {
        private const int _mcIndex = 0;

        public RemoveMediumCodeCommand() : base(new byte[3])
        {
            Command = (byte)SepCommandCode.RemoveMediumCode;
        }

        public uint MediumCode
        {
            // The medium code occupies 3 little-endian bytes. Bits above 24 are not stored, so
            // 0x01000005 reads back as 5.
            get { return global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.ToUInt32(Data, _mcIndex, 3); }
            set { global::GalleTec.Utility.Core.Converter.EndianBitConverter.Little.CopyBytes(value, 3, Data, _mcIndex); }
        }
    }
}
