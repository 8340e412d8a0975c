/*
 * Defines command code 0x12, EraseDoorGroupIdList in the code enum, and overrides no payload
 * methods.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class EraseDoorGroupIdListCommand : DeviceCommand
    {
        public EraseDoorGroupIdListCommand()
            : base()
        {
            Command = 0x12;
        }
    }
}
