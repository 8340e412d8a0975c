/*
 * Defines command code 0x52, ReadStackUsage in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadStackUsageCommand : DeviceCommand
    {
        public ReadStackUsageCommand()
            : base()
        {
            Command = 0x52;
        }
    }
}
