/*
 * ReadFixData request; no properties exist, so nothing is read or written.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadFixDataCommand : EmptyPeripheralCommandBase
    {
        public ReadFixDataCommand() : base(Telegrams.CommandCode.ReadFixData)
        { }
    }
}
