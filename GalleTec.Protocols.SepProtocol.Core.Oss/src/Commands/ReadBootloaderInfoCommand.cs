/*
 * Defines command code 0x15, ReadBootloaderInfo in the code enum, and overrides no payload
 * methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadBootloaderInfoCommand : DeviceCommand
    {
        public ReadBootloaderInfoCommand()
           : base()
        {
            Command = 0x15;
        }
    }
}
