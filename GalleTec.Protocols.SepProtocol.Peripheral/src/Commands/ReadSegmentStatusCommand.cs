/*
 * ReadSegmentStatus request carrying no payload, built on the sealed empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadSegmentStatusCommand : EmptyPeripheralCommandBase
    {
        public ReadSegmentStatusCommand() : base(Telegrams.CommandCode.ReadSegmentStatus)
        { }
    }
}
