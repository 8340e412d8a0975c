/*
 * Defines command code 0x46, ReadBatteryState in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadBatteryStateCommand : DeviceCommand
    {
        public ReadBatteryStateCommand()
           : base()
        {
            Command = 0x46;
        }
    }
}
