/*
 * Defines command code 0x22, ReadUnlockTime in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadUnlockTimeCommand : DeviceCommand
    {
        public ReadUnlockTimeCommand() : base()
        {
            Command = 0x22;
        }
    }
}
