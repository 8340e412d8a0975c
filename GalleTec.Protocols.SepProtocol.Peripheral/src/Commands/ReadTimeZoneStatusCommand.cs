/*
 * ReadTimeZoneStatus request; unlike ReadTimeZoneCommand, it carries no selector or other payload.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadTimeZoneStatusCommand : EmptyPeripheralCommandBase
    {
        public ReadTimeZoneStatusCommand() : base(Telegrams.CommandCode.ReadTimeZoneStatus)
        { }
    }
}
