/*
 * Defines command code 0x53 and hands the base a 150-byte buffer, with no payload overrides.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadBleRssiCommand : DeviceCommand
    {
        public ReadBleRssiCommand()
            : base(new byte[150])
        {
            Command = 0x53;
        }
    }
}
