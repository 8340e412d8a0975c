namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Reset the TAL pointer to the last entry in the device.
    /// CALL sends this command to the device and expects the last TAL entry back.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x32
    /// Command data: -
    /// Response code: 0x32
    /// Response data: result, mode, TAL
    /// </para>
    /// <para>
    /// ReadTALSetup (0x32) may be followed by one or several ReadTALContinue (0x31). This command may only be used with the device type Food.
    /// </para>
    /// </remarks>
    public sealed class ReadTalSetupCommand : DeviceCommand
    {
        /// <summary>
        /// No payload is sent. Send this before one or more ReadTalContinue commands.
        /// </summary>
        public ReadTalSetupCommand()
        {
            Command = (byte)SepCommandCode.ReadTalSetup;
        }
    }
}
