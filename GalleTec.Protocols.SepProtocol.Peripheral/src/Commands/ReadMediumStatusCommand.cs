/*
 * ReadMediumStatus request with no payload, relying on EmptyPeripheralCommandBase for load and
 * save.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadMediumStatusCommand : EmptyPeripheralCommandBase
    {
        public ReadMediumStatusCommand() : base(Telegrams.CommandCode.ReadMediumStatus)
        { }
    }
}
