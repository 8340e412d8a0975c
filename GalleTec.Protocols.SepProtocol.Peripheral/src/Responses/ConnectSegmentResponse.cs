/*
 * Payload-free reply to ConnectSegment; EmptyPeripheralResponseBase supplies the no-op load and
 * save.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ConnectSegmentResponse : EmptyPeripheralResponseBase
    {
        public ConnectSegmentResponse() :
            base(CommandCode.ConnectSegment)
        {
        }
    }
}
