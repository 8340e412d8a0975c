/*
 * Passes DeviceCommandResponseCode.UpdateEraseFlash, 0xEB, to the base constructor instead of
 * assigning a literal command code.
 */
using GalleTec.Protocols.Utility;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands
{
    public class UpdateEraseFlashCommand : DeviceCommand
    {
        public UpdateEraseFlashCommand()
            : base(DeviceCommandResponseCode.UpdateEraseFlash)
        {
        }
    }
}
