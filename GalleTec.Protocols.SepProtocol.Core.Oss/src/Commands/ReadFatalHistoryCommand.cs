/*
 * Defines command code 0x40, ReadFatalHistory in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class ReadFatalHistoryCommand : DeviceCommand
    {
        public ReadFatalHistoryCommand()
            : base()
        {
            Command = 0x40;
        }
    }
}
