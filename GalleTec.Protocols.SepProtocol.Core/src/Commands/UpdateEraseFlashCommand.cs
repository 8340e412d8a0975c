namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Erase the flash memory location with the address sent by the "OpenUpdate" command. Normally used after a new image has been downloaded.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0xB6
    /// Command data: update address
    /// Response code: 0xB6
    /// Response data: update address
    /// </para>
    /// <para>
    /// Command can only be used in update mode.
    /// </para>
    /// </remarks>
    public class UpdateEraseFlashCommand : DeviceCommand
    {
        /// <summary>
        /// No payload is passed to the base. The response echoes the update address set by
        /// OpenUpdate.
        /// </summary>
        public UpdateEraseFlashCommand() : base(DeviceCommandResponseCode.UpdateEraseFlash)
        {}
    }
}
