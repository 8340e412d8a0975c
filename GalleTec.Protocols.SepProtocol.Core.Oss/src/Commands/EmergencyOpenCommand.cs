/*
 * Defines command code 0x50, EmergencyOpen in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class EmergencyOpenCommand : DeviceCommand
    {
        public EmergencyOpenCommand()
            : base()
        {
            Command = 0x50;
        }
    }
}
