/*
 * ReadLaunchSegmentInfo request without payload, defined solely by the command code passed to its
 * base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadLaunchSegmentInfoCommand : EmptyPeripheralCommandBase
    {
        public ReadLaunchSegmentInfoCommand() : base(Telegrams.CommandCode.ReadLaunchSegmentInfo)
        { }
    }
}
