/*
 * Defines command code 0x09, ReadBuildInfo in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class ReadBuildInfoCommand : DeviceCommand
    {
        public ReadBuildInfoCommand()
            : base()
        {
            Command = 0x09;
        }
    }
}
