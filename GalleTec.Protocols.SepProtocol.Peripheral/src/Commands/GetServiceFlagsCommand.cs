/*
 * GetServiceFlags request; the empty base seals payload handling, so nothing is serialized.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class GetServiceFlagsCommand : EmptyPeripheralCommandBase
    {
        public GetServiceFlagsCommand() : base(Telegrams.CommandCode.GetServiceFlags)
        { }
    }
}
