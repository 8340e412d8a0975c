/*
 * Response to a medium status write, built on the empty base with just its code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteMediumStatusResponse : EmptyPeripheralResponseBase
    {
        public WriteMediumStatusResponse()
            : base(CommandCode.WriteMediumStatus)
        {
        }
    }
}
