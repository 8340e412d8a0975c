namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands
{
    /// <summary>
    /// Read the next entry in the device's TAL.
    /// CALL sends this command to the device and expects the next TAL entry back from the device.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0x31
    /// Command data: -
    /// Response code: 0x31
    /// Response data: result, mode, TAL
    /// </para>
    /// <para>
    /// The associated telegram length attribute of all responses is 5.
    /// If there is no TAL entry at the position, the TAL returned is 0x00.
    /// </para>
    /// </remarks>
    public sealed class ReadTalContinueCommand : DeviceCommand
    {
        /// <summary>
        /// No payload is sent. Each call returns the next TAL entry, and a TAL of 0x00 means the
        /// position is empty.
        /// </summary>
        public ReadTalContinueCommand()
        {
            Command = (byte)SepCommandCode.ReadTalNext;
        }
    }
}
