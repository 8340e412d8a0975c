/*
 * Payload-free reply to EraseScList; EmptyPeripheralResponseBase supplies parsing and writing.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class EraseScListResponse : EmptyPeripheralResponseBase
    {
        public EraseScListResponse() :
            base(CommandCode.EraseScList)
        {
        }
    }
}
