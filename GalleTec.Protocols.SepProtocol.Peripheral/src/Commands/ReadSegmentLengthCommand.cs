/*
 * ReadSegmentLength request; no payload is defined, only the inherited command code is used.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadSegmentLengthCommand : EmptyPeripheralCommandBase
    {
        public ReadSegmentLengthCommand() : base(Telegrams.CommandCode.ReadSegmentLength)
        { }
    }
}
