/*
 * ReadStackUsage request with no fields, relying wholly on EmptyPeripheralCommandBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadStackUsageCommand : EmptyPeripheralCommandBase
    {
        public ReadStackUsageCommand() : base(Telegrams.CommandCode.ReadStackUsage)
        { }
    }
}
