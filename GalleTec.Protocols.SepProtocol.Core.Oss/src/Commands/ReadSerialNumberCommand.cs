/*
 * Defines command code 0x04, ReadSerialNumber in the code enum, and overrides no payload methods.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class ReadSerialNumberCommand : DeviceCommand
    {
        public ReadSerialNumberCommand() : base()
        {
            Command = 0x04;
        }
    }
}
