/*
 * ReadIdentification request carrying no data of its own, only the inherited command code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadIdentificationCommand : EmptyPeripheralCommandBase
    {
        public ReadIdentificationCommand() : base(Telegrams.CommandCode.ReadIdentification)
        { }
    }
}
