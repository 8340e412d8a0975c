/*
 * ReadCommunicationStatus request without payload; subclassing EmptyPeripheralCommandBase reduces
 * it to a single command code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadCommunicationStatusCommand : EmptyPeripheralCommandBase
    {
        public ReadCommunicationStatusCommand() : base(Telegrams.CommandCode.ReadCommunicationStatus)
        { }
    }
}
