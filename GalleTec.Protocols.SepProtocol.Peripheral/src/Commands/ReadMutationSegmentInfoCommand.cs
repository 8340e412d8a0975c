/*
 * ReadMutationSegmentInfo request without fields, so its inherited load and save methods do
 * nothing at all.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadMutationSegmentInfoCommand : EmptyPeripheralCommandBase
    {
        public ReadMutationSegmentInfoCommand() : base(Telegrams.CommandCode.ReadMutationSegmentInfo)
        { }
    }
}
