/*
 * Payload-free reply to EnableSc; EmptyPeripheralResponseBase supplies parsing and writing.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class EnableScResponse : EmptyPeripheralResponseBase
    {
        public EnableScResponse() :
            base(CommandCode.EnableSc)
        {
        }
    }
}
