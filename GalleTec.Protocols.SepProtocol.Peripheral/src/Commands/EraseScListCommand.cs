/*
 * EraseScList request with no payload, built entirely on EmptyPeripheralCommandBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class EraseScListCommand : EmptyPeripheralCommandBase
    {
        public EraseScListCommand() : base(Telegrams.CommandCode.EraseScList)
        { }
    }
}
