/*
 * ReadBootloaderInfo request; only the command code goes out, since the base writes no payload.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadBootloaderInfoCommand : EmptyPeripheralCommandBase
    {
        public ReadBootloaderInfoCommand() : base(Telegrams.CommandCode.ReadBootloaderInfo)
        { }
    }
}
