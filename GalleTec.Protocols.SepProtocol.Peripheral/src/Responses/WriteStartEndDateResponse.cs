/*
 * Response for a start and end date write, built on the empty base from its code alone.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteStartEndDateResponse : EmptyPeripheralResponseBase
    {
        public WriteStartEndDateResponse()
            : base(CommandCode.WriteStartEndDate)
        {
        }
    }
}
