/*
 * Response to a time zone write, passing only its command code to the empty base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteTimeZoneResponse : EmptyPeripheralResponseBase
    {
        public WriteTimeZoneResponse()
            : base(CommandCode.WriteTimeZone)
        {
        }
    }
}
