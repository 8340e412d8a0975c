/*
 * Response for reading a serial number; its layout and conversion come from
 * SerialNumberResponseBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadSerialNumberResponse : SerialNumberResponseBase
    {
        public ReadSerialNumberResponse()
            : base(CommandCode.ReadSerialNumber)
        {
        }
    }
}
