/*
 * ReadFatalHistory request with an empty payload; the base class handles both serialization
 * directions.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadFatalHistoryCommand : EmptyPeripheralCommandBase
    {
        public ReadFatalHistoryCommand() : base(Telegrams.CommandCode.ReadFatalHistory)
        { }
    }
}
