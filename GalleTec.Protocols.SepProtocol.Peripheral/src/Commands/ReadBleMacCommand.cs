/*
 * ReadBleMac request carrying no payload, inheriting sealed no-op load and save.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadBleMacCommand : EmptyPeripheralCommandBase
    {
        public ReadBleMacCommand() : base(Telegrams.CommandCode.ReadBleMac)
        { }
    }
}
