/*
 * ReadEventStatus request, payload-free through the sealed no-op methods of its base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadEventStatusCommand : EmptyPeripheralCommandBase
    {
        public ReadEventStatusCommand() : base(Telegrams.CommandCode.ReadEventStatus)
        { }
    }
}
