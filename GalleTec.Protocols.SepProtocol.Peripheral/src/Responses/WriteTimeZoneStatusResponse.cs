/*
 * Response to writing the time zone status, built on EmptyPeripheralResponseBase with nothing but
 * its code.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteTimeZoneStatusResponse : EmptyPeripheralResponseBase
    {
        public WriteTimeZoneStatusResponse()
            : base(CommandCode.WriteTimeZoneStatus)
        {
        }
    }
}
