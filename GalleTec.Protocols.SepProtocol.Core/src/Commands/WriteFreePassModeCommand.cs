using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
	/// <summary>
	/// Activate the freepass control inside the device.
	/// This function overdrives 'WritePrivacyMode'.
	/// CALL sends this command to the device and expects it to enable/disable its optical freepass control, including the time zone control.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0x19
	/// Command data: mode
	/// Response code: 0x19
	/// Response data: mode
	/// </para>
	/// <para>
	/// A reverse cable connection, as well as an OFF state by time zone control, is recognized as an OFF state.
	/// </para>
	/// </remarks>
	public sealed class WriteFreePassModeCommand : DeviceCommand
    {
        /// <summary>
        /// The mode goes in a single byte. Per the remarks, this command overrides
        /// WritePrivacyMode.
        /// </summary>
        private const int FreepassIndex = 0;

        public WriteFreePassModeCommand() : base(new byte[1])
        {
            Command = (byte) SepCommandCode.WriteFreePassMode;
        }

        public FreepassMode FreepassMode
        {
            get { return (FreepassMode) Data[FreepassIndex]; }
            set { Data[FreepassIndex] = (byte) value; }
        }
    }
}
