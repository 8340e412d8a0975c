/*
 * Payload-free DisconnectComponent request; the empty base class supplies no-op load and save.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class DisconnectComponentCommand : EmptyPeripheralCommandBase
    {
        public DisconnectComponentCommand() : base(Telegrams.CommandCode.DisconnectComponent)
        { }
    }
}
