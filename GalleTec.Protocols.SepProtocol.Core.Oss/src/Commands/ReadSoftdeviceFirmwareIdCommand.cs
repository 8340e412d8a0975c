/*
 * Defines command code 0x18, ReadSoftdeviceFirmwareId in the code enum, and overrides no payload
 * methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadSoftdeviceFirmwareIdCommand : DeviceCommand
    {
        public ReadSoftdeviceFirmwareIdCommand()
            : base()
        {
            Command = 0x18;
        }
    }
}
