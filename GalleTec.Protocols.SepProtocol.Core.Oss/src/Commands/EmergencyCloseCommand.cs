/*
 * Defines command code 0x51, EmergencyClose in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class EmergencyCloseCommand : DeviceCommand
    {
        public EmergencyCloseCommand()
            : base()
        {
            Command = 0x51;
        }
    }
}
