/*
 * Defines command code 0x20, ReadTimeDate in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class ReadTimeDateCommand : DeviceCommand
    {
        public ReadTimeDateCommand()
            : base()
        {
            Command = 0x20;
        }
    }
}
