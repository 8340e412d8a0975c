/*
 * Response for writing launch segment info, passing nothing but its command code to the empty
 * base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteLaunchSegmentInfoResponse : EmptyPeripheralResponseBase
    {
        public WriteLaunchSegmentInfoResponse()
            : base(CommandCode.WriteLaunchSegmentInfo)
        {
        }
    }
}
