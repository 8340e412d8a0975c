namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Peripherie
{
    /// <summary>
    /// ReadIdentification
    /// CALL sends this command and expects the device to identify itself by flashing its ON-LED.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Command code: 0xF3
    /// Command data: 0x27
    /// Response code: 0xF3
    /// Response data: 0x83, 0x24
    /// </para>
    /// </remarks>
    public sealed class ReadIdentificationCommand : PeripherieCommandBase
    {
        /// <summary>
        /// Creates a new instance of the ReadIdentificationCommand class.
        /// </summary>
        public ReadIdentificationCommand() : base(PeripherieSubCommandResponseCode.ReadIdentification) {}
    }
}
