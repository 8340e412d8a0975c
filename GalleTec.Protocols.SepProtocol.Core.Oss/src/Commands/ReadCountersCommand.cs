/*
 * Defines command code 0x48, ReadCounters in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class ReadCountersCommand: DeviceCommand
    {
        public ReadCountersCommand()
            : base()
        {
            Command = 0x48;
        }
    }
}
