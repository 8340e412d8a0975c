namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Erases the update area of the peripheral's flash; the command carries no payload.
    /// </summary>
    public class UpdateFlashEraseCommand : EmptyPeripheralCommandBase
    {
        public UpdateFlashEraseCommand() : base(Telegrams.CommandCode.UpdateFlashErase)
        { }
    }
}
