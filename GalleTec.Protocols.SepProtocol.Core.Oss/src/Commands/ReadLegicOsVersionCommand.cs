/*
 * Defines command code 0x08, ReadLegicOsVersion in the code enum, and overrides no payload
 * methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadLegicOsVersionCommand : DeviceCommand
    {
        public ReadLegicOsVersionCommand()
            : base()
        {
            Command = 0x08;
        }
    }
}
