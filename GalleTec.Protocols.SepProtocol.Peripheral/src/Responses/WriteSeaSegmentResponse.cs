/*
 * Response to the WriteSeaSegment command, passing nothing but its code to the empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteSeaSegmentResponse : EmptyPeripheralResponseBase
    {
        public WriteSeaSegmentResponse()
            : base(CommandCode.WriteSeaSegment)
        {
        }
    }
}
