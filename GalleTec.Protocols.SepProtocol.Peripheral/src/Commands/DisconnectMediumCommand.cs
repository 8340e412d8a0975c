/*
 * Payload-free DisconnectMedium request; only its command code sets it apart from sibling
 * commands.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class DisconnectMediumCommand : EmptyPeripheralCommandBase
    {
        public DisconnectMediumCommand() : base(Telegrams.CommandCode.DisconnectMedium)
        { }
    }
}
