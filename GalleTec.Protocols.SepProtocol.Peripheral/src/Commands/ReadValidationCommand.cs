/*
 * ReadValidation request; nothing is serialized beyond its command code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadValidationCommand : EmptyPeripheralCommandBase
    {
        public ReadValidationCommand() : base(Telegrams.CommandCode.ReadValidation)
        { }
    }
}
