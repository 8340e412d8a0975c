/*
 * Payload-free reply to DisableSc; EmptyPeripheralResponseBase supplies parsing and writing.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class DisableScResponse : EmptyPeripheralResponseBase
    {
        public DisableScResponse() :
            base(CommandCode.DisableSc)
        {
        }
    }
}
