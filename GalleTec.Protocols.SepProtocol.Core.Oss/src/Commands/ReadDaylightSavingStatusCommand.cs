/*
 * Defines command code 0x24, ReadDaylightSavingStatus in the code enum, and overrides no payload
 * methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadDaylightSavingStatusCommand : DeviceCommand
    {
        public ReadDaylightSavingStatusCommand()
            : base()
        {
            Command = 0x24;
        }
    }
}
