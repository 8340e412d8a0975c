/*
 * ReadLastTalPage request; serialization is inherited as empty no-op methods.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadLastTalPageCommand : EmptyPeripheralCommandBase
    {
        public ReadLastTalPageCommand() : base(Telegrams.CommandCode.ReadLastTalPage)
        { }
    }
}
