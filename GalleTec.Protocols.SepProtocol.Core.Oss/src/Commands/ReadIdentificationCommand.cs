/*
 * Defines command code 0x00, ReadIdentification in the code enum, and overrides no payload
 * methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadIdentificationCommand : DeviceCommand
    {
        public ReadIdentificationCommand()
            : base()
        {
            Command = 0x00;  
        }
    }
}
