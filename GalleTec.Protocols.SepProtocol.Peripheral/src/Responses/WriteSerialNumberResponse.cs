/*
 * Response to writing a serial number, which uses the shared 16-byte serial number layout of its
 * base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class WriteSerialNumberResponse : SerialNumberResponseBase
    {
        public WriteSerialNumberResponse()
            : base(CommandCode.WriteSerialNumber)
        {
        }
    }
}
