/*
 * Response for a segment status write, built on EmptyPeripheralResponseBase with only its command
 * code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteSegmentStatusResponse : EmptyPeripheralResponseBase
    {
        public WriteSegmentStatusResponse()
            : base(CommandCode.WriteSegmentStatus)
        {
        }
    }
}
