/*
 * Response to the WriteLastTalPage command, built on the empty base from its code alone.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteLastTalPageResponse : EmptyPeripheralResponseBase
    {
        public WriteLastTalPageResponse()
            : base(CommandCode.WriteLastTalPage)
        {
        }
    }
}
