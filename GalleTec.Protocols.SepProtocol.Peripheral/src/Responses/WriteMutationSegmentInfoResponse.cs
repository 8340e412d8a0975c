/*
 * Response confirming a mutation segment info write, built on the empty base from its code alone.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteMutationSegmentInfoResponse : EmptyPeripheralResponseBase
    {
        public WriteMutationSegmentInfoResponse()
            : base(CommandCode.WriteMutationSegmentInfo)
        {
        }
    }
}
