/*
 * Reply to DeleteLaunchStamp with nothing after the code byte; EmptyPeripheralResponseBase handles
 * load and save.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class DeleteLaunchStampResponse : EmptyPeripheralResponseBase
    {
        public DeleteLaunchStampResponse() :
            base(CommandCode.DeleteLaunchStamp)
        {
        }
    }
}
