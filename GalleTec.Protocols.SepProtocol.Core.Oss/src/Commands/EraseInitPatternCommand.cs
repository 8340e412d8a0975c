/*
 * Defines command code 0x02, EraseInitPattern in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class EraseInitPatternCommand : DeviceCommand
    {
        public EraseInitPatternCommand()
            : base()
        {
            Command = 0x02;
        }
    }
}
