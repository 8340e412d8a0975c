/*
 * Response to an event status write; only its command code goes to the empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteEventStatusResponse : EmptyPeripheralResponseBase
    {
        public WriteEventStatusResponse()
            : base(CommandCode.WriteEventStatus)
        {
        }
    }
}
