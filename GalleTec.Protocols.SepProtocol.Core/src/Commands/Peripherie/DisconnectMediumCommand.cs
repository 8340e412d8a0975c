namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie
{
	/// <summary>
	/// Disconnect all mediums from the component.
	/// CALL sends this command and expects the device to disconnect all mediums from the component (and power down any illumination).
	/// </summary>
	/// <remarks>
	/// <para>
	/// Command code: 0xF3
	/// Command data: 0x23
	/// Response code: 0xF3
	/// Response data: -
	/// </para>
	/// </remarks>
	public sealed class DisconnectMediumCommand : PeripherieCommandBase
    {
        /// <summary>
        /// The payload is just the sub-command byte.
        /// </summary>
        public DisconnectMediumCommand() : base(PeripherieSubCommandResponseCode.DisconnectMedium) {}
    }
}
