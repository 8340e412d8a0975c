/*
 * Reply to DisconnectMedium with nothing after the code byte; EmptyPeripheralResponseBase handles
 * load and save.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class DisconnectMediumResponse : EmptyPeripheralResponseBase
    {
        public DisconnectMediumResponse() :
            base(CommandCode.DisconnectMedium)
        {
        }
    }
}
