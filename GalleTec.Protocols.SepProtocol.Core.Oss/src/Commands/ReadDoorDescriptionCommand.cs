/*
 * Defines command code 0x0B, the read counterpart of the 0x0A door description write, and
 * overrides no payload methods.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public sealed class ReadDoorDescriptionCommand : DeviceCommand
    {
        public ReadDoorDescriptionCommand()
            : base()
        {
            Command = 0x0B;
        }
    }
}
