/*
 * Response for the second medium status write command, which differs from the first only by its
 * code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteMediumStatus2Response : EmptyPeripheralResponseBase
    {
        public WriteMediumStatus2Response()
            : base(CommandCode.WriteMediumStatus2)
        {
        }
    }
}
