/*
 * Response for an update frame, built on EmptyPeripheralResponseBase from its command code alone.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class UpdateFrameResponse : EmptyPeripheralResponseBase
    {
        public UpdateFrameResponse()
            : base(CommandCode.UpdateFrame)
        {
        }
    }
}
