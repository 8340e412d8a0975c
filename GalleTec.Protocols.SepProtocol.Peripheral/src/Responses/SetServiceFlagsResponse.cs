/*
 * Response for setting service flags, built on the empty base with only its command code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SetServiceFlagsResponse : EmptyPeripheralResponseBase
    {
        public SetServiceFlagsResponse()
            : base(CommandCode.SetServiceFlags)
        {
        }
    }
}
