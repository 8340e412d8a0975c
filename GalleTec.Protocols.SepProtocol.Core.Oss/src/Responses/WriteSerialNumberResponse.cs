/*
 * Reuses the serial number parsing but tags the reply with the WriteSerialNumber code.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class WriteSerialNumberResponse : ReadSerialNumberResponse
    {
        public WriteSerialNumberResponse():base(DeviceCommandResponseCode.WriteSerialNumber)
        {
        }
    }
}
